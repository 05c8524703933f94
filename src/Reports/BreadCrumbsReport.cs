using UnityEngine;

namespace Reports
{
    /// <summary>
    /// The trail of places the player went through, written to the log so that an error report
    /// shows what led to it.
    /// </summary>
    public static class BreadCrumbsReport
    {
        public static void Log(string crumb)
        {
            Debug.Log("BreadCrumb: " + crumb);
        }
    }
}
