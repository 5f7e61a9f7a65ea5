/*
 * A component with no behaviour: its constructor, Start and Update are empty.
 */
using UnityEngine;

public class IconGotoGacha : MonoBehaviour
{
    public IconGotoGacha()
    {
    }
    void Start()
    {
    }
    void Update()
    {
    }
}
