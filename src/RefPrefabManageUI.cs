using UnityEngine;

/// <summary>
/// Holds the UI atlas in the Loading scene (LoadingView.AtlasPrefferrence), so the atlas stays
/// loaded; ImageUIHelper finds the sprites by name.
/// </summary>
public class RefPrefabManageUI : MonoBehaviour
{
}
