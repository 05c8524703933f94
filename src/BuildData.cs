/*
 * Keeps build version settings in a ScriptableObject and hands out one shared instance, which is
 * loaded on first use from a Resources asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = @"BuildData", menuName = "Coc/BuildData", order = 1), ExecuteInEditMode()]
public class BuildData : ScriptableObject
{
    public string BundleVersion = "2.0.0.0";
    public int BundleVersionCodeAndroid = 2; // La version sirve para poder actualizar la aplicacion en despliegue

    private BuildData()
    {
    }

    private static BuildData instance = null;

    public static BuildData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("BuildData") as BuildData;

                if (instance == null)
                {
                    // If no asset is found, an in-memory instance with the field defaults is
                    // created, and later reads reuse it.
                    instance = CreateInstance<BuildData>();
                }
            }

            return instance;
        }
    }
}
