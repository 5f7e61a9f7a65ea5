using UnityEngine;

/// <summary>
/// The Loading scene's reference to the UI atlas (LoadingView.AtlasPrefferrence). It holds nothing
/// here: ImageUIHelper makes a blank sprite for each name.
/// </summary>
public class RefPrefabManageUI : MonoBehaviour
{
}
