/*
 * A UnityEvent that carries a string, marked serializable so Unity can store it in fields and show
 * it in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityStringEvent : UnityEvent<string>
{
}
