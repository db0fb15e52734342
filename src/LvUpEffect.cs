using UnityEngine;

public class LvUpEffect : MonoBehaviour
{
    /// <summary>
    /// Ends the effect; its animation's last event calls this through DestroyGameObject.
    /// </summary>
    public void setActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
