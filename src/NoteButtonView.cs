using UnityEngine;

/// <summary>
/// A target in the hunter-boss fight. Tapped within its time it reports a touch to the controller;
/// otherwise it reports a miss. Either way it then goes.
/// </summary>
public class NoteButtonView : MonoBehaviour
{
    private SanBossController _controller;
    private bool _isEnable;

    public void EnableButtonNote(float time, SanBossController controller, Transform parent3D)
    {
        _controller = controller;
        _isEnable = true;
        Invoke("OnTimeUp", time);
    }

    private void OnMouseDown()
    {
        Finish(true);
    }

    private void OnTimeUp()
    {
        Finish(false);
    }

    private void Finish(bool isTouch)
    {
        if (!_isEnable)
        {
            return;
        }
        _isEnable = false;
        _controller.OnClickButtonNote(transform.position, isTouch, this);
        Destroy(gameObject);
    }

    /// <summary>
    /// The shield came up: the target can no longer be hit and is hidden. The controller removes
    /// it with RemoveNoteButton.
    /// </summary>
    public void OnOutTime()
    {
        _isEnable = false;
        gameObject.SetActive(false);
    }

    public void RemoveNoteButton()
    {
        Destroy(gameObject);
    }
}
