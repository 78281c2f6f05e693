/// <summary>
/// An object whose state goes into the save file: SaveElement fills DataToSave before the save,
/// LoadElement reads the saved data back by the object's SGUID.
/// </summary>
public interface SISaveElement
{
    SBaseSaveData DataToSave { get; }

    bool CanBeModified { get; set; }

    void SaveElement();

    void LoadElement();
}
