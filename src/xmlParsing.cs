/*
 * Extracts each file in a fixed folder to a folder named after it and reads material.xml from that
 * folder. Each listed texture is then moved to a fixed texture folder as a JPG named from its
 * code. IsInsideFolder checks both paths before a move, and an existing target is never replaced.
 * OnDisable deletes every extracted subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class XMLParsing : MonoBehaviour {

    private struct MaterialViewData
    {
        public int Id;
        public string name;
        public int score;
        public string code;
        public string scale;
        public string TxtureFileName;
    }

    public TextMesh fileDataTextbox;

    string path;

    string fileInfo;

    XmlDocument xmlDoc;
    WWW www;

    List<MaterialViewData> MaterialViews;

    int[] progress = new int[1];
    int[] progress2 = new int[1];

    int zres;

    float t1;
    float t;

    string log;

    void plog(string t)
    {
        log += t + "\n";
    }

    void Awake()
    {
        MaterialViews = new List<MaterialViewData>();
       
    }

    void Start()
    {
       
        foreach (string archive in Directory.GetFiles("C:/ProgramData/20-20 Technologies/Custom materials/Racine"))
        {

            Debug.Log(archive);
          

            t = Time.realtimeSinceStartup;
             // Replace removes the extension: C:/m/a.zip extracts to C:/m/a, and loadXML then
             // reads C:/m/a/material.xml.
             zres = lzip.decompress_File(archive, archive.Replace(".zip", ""), progress, null, progress2);
            plog("decompress: " + zres.ToString());

            loadXML(archive.Replace(".zip", "") + "/material.xml");
        }

    }
    void OnDisable()
    {
       
        // Only subfolders are removed; the archives at the top level stay.
        foreach (string directory in Directory.GetDirectories("C:/ProgramData/20-20 Technologies/Custom materials/Racine"))
        {
            foreach (string file in Directory.GetFiles(directory))
            {
                File.Delete(file);
               
            }
            Directory.Delete(directory, true);
        }
    }
        
    void loadXML(string path)
    {
       
        string filePath =path;

       xmlDoc = new XmlDocument();
       // With no resolver, external entities and DTDs named in the file are not fetched.
       xmlDoc.XmlResolver = null;


        if (File.Exists(filePath))
        {
            //place the data of file into an Xml file
            xmlDoc.LoadXml(File.ReadAllText(filePath));

            //look through each Xml Node
            foreach (XmlElement node in xmlDoc.SelectNodes("MaterialViewData"))
            {
                // The query starts at the document node, so it matches at most the root element,
                // and only when that element is named MaterialViewData.
                MaterialViewData p = new MaterialViewData();

                // If the Code, Scale or TxtureFileName child is missing, SelectSingleNode returns
                // null and reading InnerText throws.
                p.code = node.SelectSingleNode("Code").InnerText;
                p.scale = node.SelectSingleNode("Scale").InnerText;
                p.TxtureFileName = node.SelectSingleNode("TxtureFileName").InnerText;

                Debug.Log("Code : " + p.code + " - Scale : " + p.scale);

                string sourceDir = filePath.Replace("/material.xml", "");
                string sourceFile = sourceDir + "/" + p.TxtureFileName;
                string textureDir = "C:/Users/sampleuser/Documents/Instant VR files/Textures/";
                // Every capital V is replaced, so the code V12 becomes USER_VIS12.jpg.
                string textureFile = textureDir + p.code.Replace("V", "USER_VIS") + ".jpg";

                // A file name or code containing .. or an absolute path can resolve outside its
                // folder; such an entry is logged and skipped.
                if (!IsInsideFolder(sourceDir, sourceFile) || !IsInsideFolder(textureDir, textureFile))
                {
                    Debug.Log("Chemin de texture invalide : " + p.code);
                    continue;
                }

                if (!File.Exists(textureFile))
                {
                    // Move takes the texture out of the extracted folder.
                    File.Move(sourceFile, textureFile);
                }
            }
        }
        else
        {
            Debug.Log("Le fichier xml n'existe pas");
        }
    }

    /// <summary>
    /// Resolves both paths and compares prefixes without regard to case. The added separator stops
    /// C:/a/bc from passing as inside C:/a/b, and C:/a/b/../c.jpg resolves to C:/a/c.jpg and fails.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string path)
    {
        string fullPath = Path.GetFullPath(path);
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    /// <summary>
    /// Reads the xmlDoc left by the latest loadXML call, so loadXML must have run first; it only
    /// logs code and scale.
    /// </summary>
    private void readXml()
    {
        
        //look through each Xml Node
        foreach (XmlElement node in xmlDoc.SelectNodes("MaterialViewData"))
        {
            MaterialViewData p = new MaterialViewData();

            p.code = node.SelectSingleNode("Code").InnerText;
            p.scale = node.SelectSingleNode("Scale").InnerText;

            Debug.Log(p.code + p.scale);
        }
    }
}
