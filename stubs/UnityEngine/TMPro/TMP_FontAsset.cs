// Stand-in for TextMeshPro, not the package: TMP_FontAsset, a font asset (no glyphs are held).
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.ScriptableObject
    {
    }
}
