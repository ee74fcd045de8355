// Stand-in for Graph3D.Vrml (VRML 97 appearance nodes), written from the scripts' calls.
using Graph3D.Vrml.Fields;

namespace Graph3D.Vrml.Nodes.Appearance
{
    public class AppearanceNode : BaseNode
    {
        internal AppearanceNode()
        {
            AddField("material", new SFNode());
            AddField("texture", new SFNode());
            AddField("textureTransform", new SFNode());
        }

        /// <summary>Null when unset or not a Material node.</summary>
        public MaterialNode Material { get { return Get<SFNode>("material").Node as MaterialNode; } }

        /// <summary>The texture node (ImageTexture or another texture type), or null.</summary>
        public BaseNode Texture { get { return Get<SFNode>("texture").Node; } }
    }

    public class MaterialNode : BaseNode
    {
        internal MaterialNode()
        {
            AddField("ambientIntensity", new SFFloat(0.2f));
            AddField("diffuseColor", new SFColor(0.8f, 0.8f, 0.8f));
            AddField("emissiveColor", new SFColor(0, 0, 0));
            AddField("shininess", new SFFloat(0.2f));
            AddField("specularColor", new SFColor(0, 0, 0));
            AddField("transparency", new SFFloat(0));
        }

        public SFColor DiffuseColor { get { return Get<SFColor>("diffuseColor"); } }
        public SFColor SpecularColor { get { return Get<SFColor>("specularColor"); } }
        public float Shininess { get { return Get<SFFloat>("shininess").Value; } }
        public float Transparency { get { return Get<SFFloat>("transparency").Value; } }
    }
}

namespace Graph3D.Vrml.Nodes.Appearance.Texture
{
    public class ImageTextureNode : BaseNode
    {
        internal ImageTextureNode()
        {
            AddField("url", new MFString());
            AddField("repeatS", new SFBool(true), false);
            AddField("repeatT", new SFBool(true), false);
        }

        public MFString URL { get { return Get<MFString>("url"); } }
    }
}
