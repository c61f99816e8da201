/// <summary>
/// enumeration of all genders we support
/// </summary>
public enum Gender
{
    male,
    female,
    other
}
