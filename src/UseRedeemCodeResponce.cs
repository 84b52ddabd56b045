/// <summary>
/// Holds a redeem-code reply; Serializable lets Unity serializers fill its fields.
/// </summary>
[System.Serializable]
public class UseRedeemCodeResponce
{
    public string type;
    public string value;
    public string influencer;
}
