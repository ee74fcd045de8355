/*
 * Builds Unity lights from VRML light nodes. Generate sends each node, by its exact runtime type,
 * to one of three builders. Each builder creates a GameObject, parents it under the Manager
 * singleton's lights root and adds a Light of the matching kind. It then copies the node's
 * recognised exposed fields onto the Light and the Transform. Because the builders go through
 * Manager.Instance and its lights root, they only work while Manager is building a scene, after
 * its hierarchy exists. Positions and directions move from VRML's right-handed frame to Unity's
 * left-handed one by negating Z.
 */
using Graph3D.Vrml.Nodes;
using Graph3D.Vrml.Nodes.LightSources;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMLImporter.Core
{
    public class LightGenerator
    {
        /// <summary>
        /// Matching is by exact type, so subclasses of these three light nodes and any other node
        /// are passed over; an empty list builds nothing, and each matched node yields one
        /// GameObject.
        /// </summary>
        public void Generate(List<BaseNode> nodes)
        {
            foreach (var node in nodes)
            {
                var type = node.GetType();
                if (type == typeof(PointLightNode))
                {
                    GeneratePointLight(node as PointLightNode);
                }
                else if (type == typeof(DirectionalLightNode))
                {
                    GenerateDirectionalLight(node as DirectionalLightNode);
                }
                else if (type == typeof(SpotLightNode))
                {
                    GenerateSpotLight(node as SpotLightNode);
                }
            }
        }

        private void GeneratePointLight(PointLightNode node)
        {
            var go = new GameObject("PointLight");
            // Parenting happens first and the position below is assigned in world space, so the
            // result does not depend on where the lights root sits.
            Manager.Instance.AddObjectToRoot(go, RootChildType.Lights);
            var light = go.AddComponent<Light>();
            light.type = UnityEngine.LightType.Point;
            // Each non-null entry in the field dictionary is handled once by name and names not in
            // the switch are ignored; since no two cases touch the same property, the dictionary's
            // order does not change the result.
            var exposedFields = node.GetExposeField();
            foreach (var key in exposedFields.Keys)
            {
                var field = exposedFields[key];
                if (field == null)
                    continue;
                switch (key)
                {
                    // These two VRML fields are not mapped, so the Light keeps Unity's defaults
                    // for them.
                    case "ambientIntensity": continue;
                    case "attenuation": continue;
                    case "color":
                        var color = field as Graph3D.Vrml.Fields.SFColor;
                        // The three float channels map straight across; this Color constructor
                        // gives alpha 1.
                        light.color = new Color(color.Red, color.Green, color.Blue);
                        continue;
                    case "intensity":
                        // The VRML value, normally 0 to 1, is copied without scaling.
                        light.intensity = (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        continue;
                    case "location":
                        var location = field as Graph3D.Vrml.Fields.SFVec3f;
                        // Z is negated: a VRML location (1, 2, 3) lands at (1, 2, -3).
                        go.transform.position = new Vector3(location.X, location.Y, -location.Z);
                        continue;
                    case "on":
                        // Only the Light component is switched off; the GameObject stays active.
                        light.enabled = (field as Graph3D.Vrml.Fields.SFBool).Value;
                        continue;
                    case "radius":
                        // VRML radius becomes Light.range, the distance past which the light has
                        // no effect.
                        light.range = (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        continue;
                }
            }
        }

        private void GenerateSpotLight(SpotLightNode node)
        {
            var go = new GameObject("SpotLight");
            Manager.Instance.AddObjectToRoot(go, RootChildType.Lights);
            var light = go.AddComponent<Light>();
            // Spot lights read the same fields as point lights plus the cone angle and the
            // direction.
            light.type = UnityEngine.LightType.Spot;
            var exposedFields = node.GetExposeField();
            foreach (var key in exposedFields.Keys)
            {
                var field = exposedFields[key];
                if (field == null)
                    continue;
                // Any other field name falls through the switch and is ignored.
                switch (key)
                {
                    case "cutOffAngle":
                        // VRML gives the half-angle of the cone in radians and Light.spotAngle takes
                        // the whole cone in degrees, so 0.785 becomes about 90.
                        float angle = 2f * 180f / (float)Math.PI * (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        light.spotAngle = angle;
                        continue;
                    case "color":
                        var color = field as Graph3D.Vrml.Fields.SFColor;
                        light.color = new Color(color.Red, color.Green, color.Blue);
                        continue;
                    case "direction":
                        var direction = field as Graph3D.Vrml.Fields.SFVec3f;
                        // Same Z flip; the light shines along the object's forward axis.
                        go.transform.rotation = Quaternion.LookRotation(new Vector3(direction.X, direction.Y, -direction.Z));
                        continue;
                    case "intensity":
                        light.intensity = (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        continue;
                    case "location":
                        var location = field as Graph3D.Vrml.Fields.SFVec3f;
                        go.transform.position = new Vector3(location.X, location.Y, -location.Z);
                        continue;
                    case "on":
                        light.enabled = (field as Graph3D.Vrml.Fields.SFBool).Value;
                        continue;
                    case "radius":
                        light.range = (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        continue;
                }
            }
        }

        private void GenerateDirectionalLight(DirectionalLightNode node)
        {
            // Directional lights have no position, so only colour, direction, intensity and on are
            // read; every other field is skipped.
            var go = new GameObject("DirectionalLight");
            Manager.Instance.AddObjectToRoot(go, RootChildType.Lights);
            var light = go.AddComponent<Light>();
            light.type = UnityEngine.LightType.Directional;
            var exposedFields = node.GetExposeField();
            foreach (var key in exposedFields.Keys)
            {
                var field = exposedFields[key];
                if (field == null)
                    continue;
                switch (key)
                {
                    case "color":
                        var color = field as Graph3D.Vrml.Fields.SFColor;
                        light.color = new Color(color.Red, color.Green, color.Blue);
                        continue;
                    case "direction":
                        var direction = field as Graph3D.Vrml.Fields.SFVec3f;
                        // Same Z flip as the point light; the light shines along the object's forward axis.
                        go.transform.rotation = Quaternion.LookRotation(new Vector3(direction.X, direction.Y, -direction.Z));
                        continue;
                    case "intensity":
                        light.intensity = (field as Graph3D.Vrml.Fields.SFFloat).Value;
                        continue;
                    case "on":
                        light.enabled = (field as Graph3D.Vrml.Fields.SFBool).Value;
                        continue;
                }
            }
        }
    }
}
