/// <summary>
/// Weather of SWeatherManager; SUN is the zero value it starts from.
/// </summary>
public enum TYPE_WEATHER
{
    SUN,
    RAIN,
    CAVES
}
