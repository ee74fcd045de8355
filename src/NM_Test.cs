using UnityEngine;

public class NM_Test : MonoBehaviour {
	public Material mat_loaded_nm;
	// Start is called before the first frame update
	void Start() {
		Texture2D test_tex = NM_Test.LoadPNG("C:/Users/user/Documents/Dev/instant-vr-5.3.0 - projet qualité/instant-vr-5.3.0-unity/Assets/Priteza/1001_map_normal.png");
		mat_loaded_nm.SetTexture("_BumpMap", test_tex);
	}

	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// Returns null when the file does not exist. The 2x2 size is only a placeholder, because
	/// LoadImage resizes the texture to the image's own size.
	/// </summary>
	public static Texture2D LoadPNG(string filePath) {
		Texture2D tex = null;

		if (System.IO.File.Exists(filePath)) {
			byte[] fileData = System.IO.File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData);
		}

		return tex;
	}
}
