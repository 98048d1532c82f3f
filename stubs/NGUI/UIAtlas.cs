// Small working replacement for NGUI (not to be had here): an atlas is only a reference that
// sprites keep; it holds no art.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
