using UnityEngine;

public class ShopData
{
    /// <summary>
    /// Cash is the silver currency ("ch" in the match settings), Gold the gold one ("gd").
    /// </summary>
    public enum CurrencyType
    {
        Cash,
        Gold
    }

    [System.Serializable]
    public class Characters
    {
        public string ItemID;
        public GameObject CharacterPrefab;
    }

    [System.Serializable]
    public class Guns
    {
        public string ItemID;
        public GameObject GunPrefab;
    }
}
