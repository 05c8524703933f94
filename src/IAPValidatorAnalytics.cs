/*
 * Reads the validator's last result and adds one to the matching PlayerPrefs counter. It reports
 * the result and all three counts to Google Analytics under the purchase name, and returns true
 * only on a successful validation.
 */
using UnityEngine;

using AlleTro;
using ClashOfClickers.Managers;
using AlleTro.IAPValidator;

public static class IAPValidatorAnalytics
{
    public static bool LogValidationResult(string purchaseName)
    {
        // Counters that were never saved read as 0, so the first purchase starts every count from
        // zero.
        int validated = PlayerPrefs.GetInt("counterValidated");
        int noValidated = PlayerPrefs.GetInt("counterNoValidated");
        int serverFailed = PlayerPrefs.GetInt("counterServerFailed");
        string nV = string.Empty;
        switch (Validator.ValidationResult)
        {
            case Validator.Result.ValidationSucceded:
                nV = "V";
                validated++;
                PlayerPrefs.SetInt("counterValidated", validated);
                break;
            case Validator.Result.ValidationFailed:
                nV = "NV";
                noValidated++;
                PlayerPrefs.SetInt("counterNoValidated", noValidated);
                break;
            // Any result other than success or failure is counted as a server failure.
            default:
                nV = "SF";
                serverFailed++;
                PlayerPrefs.SetInt("counterServerFailed", serverFailed);
                break;
        }
        // The label is the result code followed by the running totals. For example, "V_3_1_0"
        // means a third success, one failure and no server failures.
        nV += "_" + validated + "_" + noValidated + "_" + serverFailed;

        Debug.Log("********************************* ValidationResult: " + Validator.ValidationResult.ToString() + " *********************************");

        Bridge.logEventGoogleAnalytics("Purchase", purchaseName, nV);

        if (Validator.ValidationResult == Validator.Result.ValidationSucceded)
        {
            return true;
        }
        return false;
    }
}
