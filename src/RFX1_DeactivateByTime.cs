/*
 * Hides its game object DeactivateTime seconds after each activation; disabling it first cancels
 * the pending hide.
 */
using UnityEngine;

public class RFX1_DeactivateByTime : MonoBehaviour {
    public float DeactivateTime = 3;

    void OnEnable() {
        Invoke("DeactivateThis", DeactivateTime);
    }

    void OnDisable() {
        CancelInvoke("DeactivateThis");
    }

    void DeactivateThis() {
        gameObject.SetActive(false);
    }
}
