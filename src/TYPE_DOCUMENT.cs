/// <summary>
/// Viewer used for a document object; NONE for objects that are not documents.
/// </summary>
public enum TYPE_DOCUMENT
{
    NONE,
    PAPER,
    PHOTO
}
