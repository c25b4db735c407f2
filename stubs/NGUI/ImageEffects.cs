// Stand-in for two small Unity plug-in scripts the battle adds at run time (only what is called):
// GrayscaleEffect (Standard Assets image effect, the grey screen after a lost battle) and
// ParticleScaler (asset-store script that scales an effect's particle systems), and Forge3D's F3DBeam
// (the beam effect of ranged normal attacks; only its length is kept).
// Nothing is rendered here, so both only keep their settings.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
    public Shader shader;
    public Texture textureRamp;
    public float rampOffset;
}

public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
}

public class F3DBeam : MonoBehaviour
{
    public float MaxBeamLength;
}
