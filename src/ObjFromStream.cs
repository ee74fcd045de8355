/*
 * Downloads an OBJ file as text at start, blocking the main thread until the request is done, then
 * parses it from a UTF-8 memory stream.
 */
using Dummiesman;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class ObjFromStream : MonoBehaviour
{
	void Start()
	{
		WWW www = new WWW("https://models.example/data/obj/lamp.obj");

		while (!www.isDone)
			Thread.Sleep(1);
		
		//assuming we have a text string (www.text)
		MemoryStream textStream = new MemoryStream(Encoding.UTF8.GetBytes(www.text));
		
		var loadedObj = new OBJLoader().Load(textStream);
	}
}
