/*
 * Declares the same singleton and status flags as the Google listener, but enabling it clears the
 * static instance and destroys its own GameObject, so Instance stays null.
 */
using UnityEngine;


public class InfectionStoreKitEventListener : MonoBehaviour
{
    private static InfectionStoreKitEventListener _instance = null;

    private bool _bRunnin = false;
    private bool _bBuySuccess = false;
    private bool _bAddSuccess = false;
    private bool _bBillingSupported = false;

    private InfectionStoreKitEventListener()
    { }

    public static InfectionStoreKitEventListener Instance { get { return _instance; } }

    private void OnEnable()
    {
        _instance = null;
        Destroy(this.gameObject);
    }
}
