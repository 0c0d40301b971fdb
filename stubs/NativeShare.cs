// Stand-in for the NativeShare plug-in, which no registry serves: it stands for the device's share
// sheet and prints the text that it would hand to it.
using System;

public class NativeShare
{
    string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        Console.WriteLine("Share: " + text);
    }
}
