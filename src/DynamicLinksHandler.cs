/*
 * Unity component that subscribes to Firebase dynamic links when it starts and logs the original
 * URL of each link it receives.
 */
using System;
using UnityEngine;
using Firebase.DynamicLinks;

public class DynamicLinksHandler : MonoBehaviour
{
    void Start()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    private void OnDynamicLink(object sender, System.EventArgs args)
    {
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        Debug.LogFormat("Received dynamic link {0}", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
    }
}
