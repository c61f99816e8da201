using System.Globalization;

/// <summary>
/// Holds one contact record with IDs, coordinates and a timestamp string. ToString builds JSON text
/// by hand, writing userId under the key userid and leaving numbers unquoted.
/// </summary>
[System.Serializable]
public class ContactData 
{
    public string contactId;
    public string userId;
    public float latitude;
    public float longitude;
    public string timestamp;

    public override string ToString()
    {
        return "{ \"contactId\": \"" + contactId +
               "\", \"userid\": \"" + userId +
               "\", \"latitude\": " + latitude.ToString(CultureInfo.InvariantCulture) +
               ", \"longitude\": " + longitude.ToString(CultureInfo.InvariantCulture) +
               ", \"timestamp\": \"" + timestamp + "\"}";
    }
}
