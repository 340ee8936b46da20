/*
 * Opens the configured Url through Application.OpenURL whenever OpenPrivatePolicyUrl is called.
 */
using UnityEngine;

namespace GameResources.Scripts.PrivatePolicy
{
    public class PrivatePolicy : MonoBehaviour
    {
        public string Url = "http://studio.example/privacy-policy/";

        public void OpenPrivatePolicyUrl()
        {
            Application.OpenURL(Url);
        }
    }
}
