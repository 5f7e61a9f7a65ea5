using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sky-box chooser in the profile panel: one icon per GET_SKY_BOX entry under Content. The active
/// sky box's button is not interactable; choosing another sends SET_SKY_BOX and makes it active.
/// </summary>
public class ChangeSkyBox : MonoBehaviour
{
    public RectTransform Content;
    /// <summary>
    /// An icon: a Button with an ImageUIHelper that shows the sky box's sprite.
    /// </summary>
    public GameObject IconPrefab;

    private List<SkyBoxData> _data = new List<SkyBoxData>();
    private List<Button> _icons = new List<Button>();

    /// <summary>
    /// Replaces the icons of an earlier opening.
    /// </summary>
    public void CreateIconBackground(List<SkyBoxData> data)
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            Destroy(_icons[i].gameObject);
        }
        _icons.Clear();
        _data = data;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject go = Instantiate(IconPrefab);
            go.transform.SetParent(Content, false);
            go.GetComponent<ImageUIHelper>().SetSprite(data[i].nameSkybox);
            Button button = go.GetComponent<Button>();
            SkyBoxData skyBox = data[i];
            button.onClick.AddListener(() => ChooseSkyBox(skyBox));
            _icons.Add(button);
        }
        UpdateIcons();
    }

    private void ChooseSkyBox(SkyBoxData skyBox)
    {
        GameService.Api.RequestSubmitNewBackground(skyBox.id, objs =>
        {
            for (int i = 0; i < _data.Count; i++)
            {
                _data[i].isActive = _data[i] == skyBox;
            }
            UpdateIcons();
        });
    }

    private void UpdateIcons()
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            _icons[i].interactable = !_data[i].isActive;
        }
    }
}
