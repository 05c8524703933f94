using System;
using GSSNiceJson;
using UnityEngine;

namespace AlleTro
{
    /// <summary>
    /// The economy data. There is no spreadsheet server here: the data ships as the text resource
    /// EconomyData (Resources/EconomyData.json), a JSON object of the form
    /// {"version": 3, "build": 1, "sheets": {"SheetName": [{"Column": value, ...}, ...], ...}}.
    /// A data version other than the one read on the last run is announced through
    /// onNewVersionEvent, after onData.
    /// </summary>
    public class GoogleSpreadsheet : MonoBehaviour
    {
        public const string ResourceName = "EconomyData";
        private const string VersionPrefKey = "GoogleSpreadsheetVersion";

        public NewVersionEvent onNewVersionEvent = new NewVersionEvent();

        /// <summary>
        /// Calls onError, and not onData, when the data is missing or unreadable.
        /// </summary>
        public void GetData(Action<Data> onData, Action onError)
        {
            Data data;
            try
            {
                JsonNode root = JsonNode.ParseJsonString(Resources.Load<TextAsset>(ResourceName).text);
                data = new Data
                {
                    version = (string)root["version"],
                    build = (string)root["build"],
                    sheets = root["sheets"] as JsonObject
                };
                if (data.sheets == null)
                {
                    throw new FormatException("no sheets");
                }
            }
            catch (Exception e)
            {
                Debug.LogError("GoogleSpreadsheet: cannot read " + ResourceName + ": " + e.Message);
                onError();
                return;
            }

            string lastVersion = PlayerPrefs.GetString(VersionPrefKey, data.version);
            PlayerPrefs.SetString(VersionPrefKey, data.version);
            onData(data);
            if (lastVersion != data.version)
            {
                onNewVersionEvent.Invoke(data);
            }
        }

        public class Data
        {
            public string version;
            public string build;
            public JsonNode sheets;
        }

        public class NewVersionEvent
        {
            private Action<Data> _listeners;

            public void AddListener(Action<Data> listener)
            {
                _listeners += listener;
            }

            public void Invoke(Data data)
            {
                if (_listeners != null)
                {
                    _listeners(data);
                }
            }
        }
    }
}
