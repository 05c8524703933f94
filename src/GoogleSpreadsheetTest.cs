/*
 * Requests data from a GoogleSpreadsheet at startup, logs the elapsed seconds on success or an
 * error message on failure, and logs whenever the spreadsheet raises its new-version event.
 */
using AlleTro;
using UnityEngine;
using UnityEngine.UI;

public class GoogleSpreadsheetTest : MonoBehaviour
{
    public GoogleSpreadsheet gss1;

    void Start()
    {
        System.DateTime currentDate = System.DateTime.UtcNow;

        Debug.Log("Requesting data gss1...");
        int call1 = 1;
        gss1.onNewVersionEvent.AddListener(data => {
            Debug.Log("Yuhuuuuuuu new version!!!!!!");
        });

        gss1.GetData((data) => {
            // Elapsed time is measured from the UTC timestamp taken at the start of Start.
            Debug.Log("[call " + call1 + "]Time " + System.DateTime.UtcNow.Subtract(currentDate).TotalSeconds);
        }, () => {
            Debug.Log("[call " + call1 + "]Get data error");
        });
    }

    public void OnNewVersionEvent(GoogleSpreadsheet.Data data)
    {
        Debug.Log("Yohooooooo new version!!!!!!");
    }

}
