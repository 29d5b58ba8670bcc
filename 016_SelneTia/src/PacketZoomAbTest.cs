/*
 * Keeps a packet_zoom flag in Unity PlayerPrefs. Enabling stores "_PZ" under the key and disabling
 * deletes it. GetState returns the stored text, or an empty string when the key is absent.
 */
using UnityEngine;

public class PacketZoomAbTest {

    private const string _keyname = "packet_zoom";

    public PacketZoomAbTest() { }

    public string GetState() {
        Debug.Log("PacketZoomAbTest > GetState > " + PlayerPrefs.GetString(_keyname, string.Empty));
        return PlayerPrefs.GetString(_keyname, string.Empty);
    }

    public void SetEnabled(bool newState) {
        Debug.Log("PacketZoomAbTest > SetEnabled > " + newState);
        if(newState) {
            PlayerPrefs.SetString(_keyname, "_PZ");
        }
        else {
            PlayerPrefs.DeleteKey(_keyname);
        }
    }
}
