using UnityEngine;

/// <summary>The player's data component. UIController takes it in Awake and uses nothing in it yet.</summary>
public class UserData : MonoBehaviour {
}
