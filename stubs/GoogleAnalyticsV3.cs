// Stand-in for the analytics plug-in: the component type the egg controllers hold. Nothing is
// called on it and nothing is sent anywhere.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}
