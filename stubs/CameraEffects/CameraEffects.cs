// Stand-ins for the camera-effect components FinalSequence switches off (Camera Filter Pack, Retro TV FX, Retro Pixel Pro): nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Color_Chromatic_Plus : MonoBehaviour { }

public class CameraFilterPack_TV_Chromatical : MonoBehaviour { }

namespace JetFistGames.RetroTVFX
{
    public class CRTEffect : MonoBehaviour { }
}

namespace AlpacaSound.RetroPixelPro
{
    public class RetroPixelPro : MonoBehaviour { }
}
