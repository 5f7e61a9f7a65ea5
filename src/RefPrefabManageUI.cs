using UnityEngine;

/// <summary>
/// The Loading scene's reference to the UI atlas (LoadingView.AtlasPrefferrence). It holds nothing
/// here: ImageUIHelper loads each sprite by name from Resources.
/// </summary>
public class RefPrefabManageUI : MonoBehaviour
{
}
