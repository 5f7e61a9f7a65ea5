// Stand-in for Camera Path Animator (Jasper Stocker): a plain component, nothing moves.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
}
