/// <summary>
/// One sky box of the GET_SKY_BOX list, as MenuView builds it.
/// </summary>
public class SkyBoxData
{
    public int id;
    public string nameSkybox;
    public bool isActive;
}
