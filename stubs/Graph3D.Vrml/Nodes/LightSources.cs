// Stand-in for Graph3D.Vrml (VRML 97 light nodes), written from the scripts' calls.
using Graph3D.Vrml.Fields;

namespace Graph3D.Vrml.Nodes.LightSources
{
    /// <summary>
    /// The light fields are read through GetExposeField(): ambientIntensity, color, intensity, on,
    /// and per type attenuation, location, radius, direction, beamWidth, cutOffAngle.
    /// </summary>
    public abstract class LightSourceNode : BaseNode
    {
        internal LightSourceNode()
        {
            AddField("ambientIntensity", new SFFloat(0));
            AddField("color", new SFColor(1, 1, 1));
            AddField("intensity", new SFFloat(1));
            AddField("on", new SFBool(true));
        }
    }

    public class PointLightNode : LightSourceNode
    {
        internal PointLightNode()
        {
            AddField("attenuation", new SFVec3f(1, 0, 0));
            AddField("location", new SFVec3f(0, 0, 0));
            AddField("radius", new SFFloat(100));
        }
    }

    public class DirectionalLightNode : LightSourceNode
    {
        internal DirectionalLightNode()
        {
            AddField("direction", new SFVec3f(0, 0, -1));
        }
    }

    public class SpotLightNode : LightSourceNode
    {
        internal SpotLightNode()
        {
            AddField("attenuation", new SFVec3f(1, 0, 0));
            AddField("beamWidth", new SFFloat(1.570796f));
            AddField("cutOffAngle", new SFFloat(0.785398f));
            AddField("direction", new SFVec3f(0, 0, -1));
            AddField("location", new SFVec3f(0, 0, 0));
            AddField("radius", new SFFloat(100));
        }
    }
}
