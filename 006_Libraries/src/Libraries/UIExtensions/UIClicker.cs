/*
 * Logs button clicks with the current time of day, either with no source or with the sending
 * GameObject's name.
 */
using System;
using UnityEngine;

namespace Libraries.UIExtensions
{
    public class UIClicker : MonoBehaviour
    {
        public void Click()
        {
            Debug.Log("A button has been clicked at " + DateTime.Now.TimeOfDay);
        }

        public void ClickWithSender(GameObject sender)
        {
            Debug.Log(sender.name + " has been clicked at " + DateTime.Now.TimeOfDay);
        }
    }
}
