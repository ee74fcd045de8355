/*
 * Unity component that runs one VRML import at a time and exposes itself as a singleton. TryParse
 * awaits VrmlParser, builds a Root object with Lights and Transforms children, and sorts the
 * scene's top-level nodes. It hands grouping nodes to MeshGenerator and light nodes to
 * LightGenerator. Those generators call back through Instance to parent objects and read
 * ImportedPath, so Awake and the hierarchy setup must come first. The Parsing flag, raised by
 * VrmlParser and cleared here, stops a second import from starting while one runs.
 */
using Graph3D.Vrml;
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Nodes.Grouping;
using Graph3D.Vrml.Nodes.LightSources;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace VRMLImporter.Core
{
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; with more than one Manager, the last to wake wins.
        /// </summary>
        public static Manager Instance { get; private set; }

        private VrmlParser _parser;
        private LightGenerator _lightGenerator;
        private MeshGenerator _meshGenerator;
        private VrmlScene _currentVrmlScene;

        /// <summary>
        /// These three references live only for one build: CreateHierarchy sets them and
        /// CheckMainNodesFromScene clears them, so AddObjectToRoot outside a build parents to null,
        /// putting the object at the scene root.
        /// </summary>
        private Transform Root;
        private Transform _lightsRoot;
        private Transform _transformsRoot;
        public bool Parsing { get; set; }
        public string ImportedPath { get; private set; }

        private void Awake()
        {
            Instance = this;
            Parsing = false;
            _parser = new VrmlParser();
            _lightGenerator = new LightGenerator();
            _meshGenerator = new MeshGenerator();
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await and cannot be awaited. The
        /// material cache is emptied first so shapes never reuse materials from an earlier import.
        /// </summary>
        public async void TryParse(string pathToFile,string directory)
        {
            if (Parsing)
            {
                Debug.LogWarning("please wait until the parsing is over ");
                return;
            }
            ImportedPath = directory;
            _meshGenerator.ClearMaterials();
            try
            {
                // The continuation resumes on Unity's main thread, where the GameObjects below
                // must be created; any parse exception lands in the catch and no scene is built.
                _currentVrmlScene = await _parser.Parse(pathToFile);
            }
            catch
            {
                _currentVrmlScene = null;
                Parsing = false;
                Debug.LogError("Broken file");
                GameObject importer = GameObject.Find("S_ZENRILIO_VRML_IMPORTER");
                if(importer!= null)
                {
                    importer.GetComponent<S_ZENRILIO_VRML_IMPORTER>().isLoading = false;
                    importer.GetComponent<S_ZENRILIO_VRML_IMPORTER>().loadingTimeTxt.text = "Erreur lors du chargement du fichier. Causes possibles : fichier mal enregistré - ou - Nom du fichier ou du dossier contenant des caractères spéciaux (accents, ...). Veuillez vérifier et si le problème persiste nous contacter.";
                }
                       
            }

            if (_currentVrmlScene != null)
            {
                CheckMainNodesFromScene();           
                Parsing = false;
            }
        }

        /// <summary>
        /// Transforms children get a zero local pose, while lights set their own position
        /// afterwards; any other value leaves the object unparented.
        /// </summary>
        public void AddObjectToRoot(GameObject go, RootChildType childType)
        {
            switch (childType)
            {
                case RootChildType.Lights:
                    go.transform.SetParent(_lightsRoot);
                    break;
                case RootChildType.Transforms:
                    go.transform.SetParent(_transformsRoot);
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
            }
        }

        private void CheckMainNodesFromScene()
        {
            CreateHierarchy();

            // Only the root's direct children are sorted here; deeper nodes are reached by the
            // generators' recursion.
            var childrens = ((GroupingNode)_currentVrmlScene.Root).Children;
            var lightNodes = new List<BaseNode>();
            var groupNodes = new List<BaseNode>();

            foreach (var child in childrens.Values)
            {
                var type = child.GetType();


                // Only the immediate base class is checked, so a class deriving from
                // LightSourceNode or GroupingNode through another class is dropped.
                if (type.BaseType == typeof(LightSourceNode))
                {
                    lightNodes.Add(child);
                }
                else if (type.BaseType == typeof(GroupingNode))
                {
                    groupNodes.Add(child);
                }
            }
            _meshGenerator.GenerateBaseNode(groupNodes);
            _lightGenerator.Generate(lightNodes);
            Root = null; _transformsRoot = null; _lightsRoot = null;
        }

        /// <summary>
        /// Each import makes a new Root; earlier Roots stay in the scene.
        /// </summary>
        private void CreateHierarchy()
        {
            var root = new GameObject("Root");
            Root = root.transform;
            var lightsRoot = new GameObject("Lights");
            _lightsRoot = lightsRoot.transform;
            _lightsRoot.SetParent(Root);
            var transforms = new GameObject("Transforms");
            _transformsRoot = transforms.transform;
            _transformsRoot.SetParent(Root);
        }
    }
}
