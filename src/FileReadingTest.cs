/*
 * A component whose empty Start and Update do nothing.
 */
using UnityEngine;

public class FileReadingTest : MonoBehaviour
{
	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
