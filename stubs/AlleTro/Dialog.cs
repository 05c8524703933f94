// Stand-in for the device bridge's native dialog (AlleTro.Dialog): there is no screen to show it on
// and no one to answer it, so it is logged and OnComplete is never raised.
using System;
using UnityEngine;

namespace AlleTro
{
    public class Dialog
    {
        public event Action<bool> OnComplete;

        public static Dialog Create(string title, string message, string yes, string no)
        {
            Debug.Log("Dialog \"" + title + "\": " + message + " [" + yes + "/" + no + "]");
            return new Dialog();
        }
    }
}
