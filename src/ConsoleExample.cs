using UnityEngine;


public class ConsoleExample : MonoBehaviour
{
	private const string ChnApp = "APP";
	// Use this for initialization
	private void Awake()
	{
		
	}

	// Update is called once per frame
	private void Update()
	{
		// Runs every frame, so any work added to Method2 costs per frame.
		Method1();
	}


	private void Method1()
	{
		Method2();
	}


	private void Method2()
	{
		
	}

}
