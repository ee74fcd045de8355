/*
 * Reads the 20-character value from the native getAudio function at Start and copies it into the
 * public myHDid field, where it shows in the inspector.
 */
using System;
using UnityEngine;
using Object = System.Object;
using System.Runtime.InteropServices;

public class getHDid : MonoBehaviour
{

    [DllImport("Audio3d")]
    private static extern char getAudio(int sym, int d_id);

    private static string HDid;

    public string myHDid;

	void Start ()
    {
        HDid = Data();
        myHDid = HDid;
    }

	
	void Update () {
		
	}

    static string getAudioSource(int number)
    {
        string s = "";
        for (int i = 0; i < 20; i++)
        {
            s = s + getAudio(i, number);
        }

        return s;
    }

    /// <summary>
    /// On failure it logs and quits, leaving myHDid null.
    /// </summary>
    static string Data()
    {
        try
        {
           HDid = getAudioSource(0);
           
           
        }
        catch
        {
           Debug.Log("error");
           Application.Quit();
        }

        return HDid;
    }


}
