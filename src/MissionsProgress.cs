/*
 * Persistent singleton holding saved mission state as plain serializable records, which
 * MissionsManager.UnloadData copies into its MissionItem list by matching index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionsProgress : MonoBehaviour {

    public static MissionsProgress instance = null;

    public List<MissionProgressItem> Missions = new List<MissionProgressItem>();

    void Awake() {
        DontDestroyOnLoad(gameObject);
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// One saved mission; UnloadData passes IsCompleted, IsCollected, IsNotified and Progress to
    /// FillData in that order.
    /// </summary>
    [System.Serializable]
    public class MissionProgressItem {
        public string Name;
        public string ArabicName;
        public int Progress;
        public int Limit;
        public bool IsCompleted;
        public bool IsCollected;
        public bool IsNotified;
    }
}
