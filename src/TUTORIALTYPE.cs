/// <summary>
/// Tutorial text set; the name is also the XML node under "tutorials" in the texts file.
/// </summary>
public enum TUTORIALTYPE
{
    DEFAULT,
    SPECIAL_BENCH
}
