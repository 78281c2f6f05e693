/*
 * Holds every localized string in one XML document loaded in Awake. Lookups walk named elements
 * from the root "main": type, key, an optional subkey, then a node named after the lowercased
 * language enum, so SPANISH reads a "spanish" child. Single-string lookups fall back to "Not
 * found", while list lookups fall back to one "#No Text Found." entry, so callers always get at
 * least one item. ChangeLanguague switches the enum and refreshes every registered listener. The
 * letter helpers store a camp letter as a slash-separated key path in an inventory description and
 * later resolve it into text.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using System.Xml;
using UnityEngine.Events;

public enum LANGUAGES
{
    NONE,
    ENGLISH,
    SPANISH,
    CATALAN,
    CHINESE
}

public class STextManager : MonoBehaviour
{
    /// <summary>
    /// Selects the language node used by every lookup; its name is lowercased, so NONE would look
    /// for a "none" node.
    /// </summary>
    public LANGUAGES language_enum;

    public TextAsset xml_text_asset = new TextAsset();

    private XmlDocument xml_text = new XmlDocument();

    private string language = "english";

    private List<STextListenerLocalizator> text_listener_list = new List<STextListenerLocalizator>();

    public UnityEvent OnLanguageChanged = new UnityEvent();

    private void Awake()
    {
        if (xml_text_asset == null)
            xml_text_asset = Resources.Load("Text/new_file") as TextAsset;
        // With no resolver, the parser fetches no external DTDs or entities while loading.
        xml_text.XmlResolver = null;
        xml_text.LoadXml(xml_text_asset.text);
        Singleton.Instance.TextManager = this;
    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// Listeners add themselves from their Awake. There is no duplicate check, so a component added
    /// twice is refreshed twice per language change.
    /// </summary>
    public void AddTextListenerLocalizator(STextListenerLocalizator _tll)
    {
        text_listener_list.Add(_tll);
    }

    /// <summary>
    /// Returns "Not found" when the type, the key or the current language node is missing; the
    /// early return covers the case where either argument is empty.
    /// </summary>
    public string GetText(string _type, string _key)
    {
        string result = "Not found";

        if (string.IsNullOrEmpty(_type) || string.IsNullOrEmpty(_key))
            return result;

        // Each level is tested for null before descending, because SelectSingleNode returns null
        // for a missing element; the root "main" is assumed to exist. For type "menu", key "play"
        // and ENGLISH, the path is main/menu/play/english.
        XmlNode node = null;
        if (xml_text.SelectSingleNode("main").SelectSingleNode(_type) != null &&
            xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key) != null)
            node = xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key).SelectSingleNode(language_enum.ToString().ToLower());
        if (node != null)
        {
            result = node.InnerText;
        }

        return result;
    }

    /// <summary>
    /// Same walk with one more level (type, key, subkey, then language); any empty argument returns
    /// "Not found" at once.
    /// </summary>
    public string GetText(string _type, string _key, string _subkey)
    {
        string result = "Not found";

        if (string.IsNullOrEmpty(_type) || string.IsNullOrEmpty(_key) || string.IsNullOrEmpty(_subkey))
            return result;

        XmlNode node = null;
        if (xml_text.SelectSingleNode("main").SelectSingleNode(_type) != null &&
            xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key) != null &&
            xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key).SelectSingleNode(_subkey) != null)
            node = xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key).SelectSingleNode(_subkey).SelectSingleNode(language_enum.ToString().ToLower());

        if (node != null)
        {
            result = node.InnerText;
        }

        return result;
    }

    public List<string> GetGuardianConversation(CONVERSATION_TYPE _conversation)
    {
        List<string> result = new List<string>();
        XmlNode nodes = xml_text.SelectSingleNode("main").SelectSingleNode("conversations").SelectSingleNode(_conversation.ToString());

        if (nodes != null)
        {
            // Each child under main/conversations/<enum name> is one line, read in document order
            // from its language node.
            for (int i = 0; i < nodes.ChildNodes.Count; i++)
            {
                result.Add(nodes.ChildNodes[i].SelectSingleNode(language_enum.ToString().ToLower()).InnerText);
            }
        }

        if (result.Count <= 0)
        {
            result.Add("#No Text Found.");
        }

        return result;
    }

    /// <summary>
    /// Like the conversation lookup, but for any type and key; each child of the key gives one
    /// string.
    /// </summary>
    public List<string> GetSubkeyTextList(string _type, string _key)
    {
        List<string> result = new List<string>();
        XmlNode nodes = xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key);

        if (nodes != null)
        {
            for (int i = 0; i < nodes.ChildNodes.Count; i++)
            {
                result.Add(nodes.ChildNodes[i].SelectSingleNode(language_enum.ToString().ToLower()).InnerText);
            }
        }

        if (result.Count <= 0)
        {
            result.Add("#No Text Found.");
        }

        return result;
    }

    /// <summary>
    /// Returns one list per child of main/type/key, each holding the language text of that child's
    /// own children, so the XML sits two levels deep below the key.
    /// </summary>
    public List<List<string>> GetChunkTextList(string _type, string _key)
    {
        List<List<string>> result = new List<List<string>>();


        XmlNode main_nodes = xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key);


        if (main_nodes != null)
        {
            for (int i = 0; i < main_nodes.ChildNodes.Count; i++)
            {
                List<string> subresult = new List<string>();
                // The chunk is re-selected by its element name, so chunks that share a name all
                // read the first element with that name.
                XmlNode subnodes = xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key).SelectSingleNode(main_nodes.ChildNodes[i].LocalName);
                for (int a = 0; a < subnodes.ChildNodes.Count; a++)
                {
                    subresult.Add(subnodes.ChildNodes[a].SelectSingleNode(language_enum.ToString().ToLower()).InnerText);
                }
                result.Add(subresult);

            }
        }

        if (result.Count <= 0)
        {
            List<string> subresult = new List<string>();
            subresult.Add("#No Text Found.");
            result.Add(subresult);
        }
        return result;
    }

    /// <summary>
    /// Counts every child node under main/type, XML comments included.
    /// </summary>
    public int GetNumKeysInsideType(string _type)
    {
        return xml_text.SelectSingleNode("main").SelectSingleNode(_type).ChildNodes.Count;
    }

    public int GetNumSubkeysInsideType(string _type, string _key)
    {
        return xml_text.SelectSingleNode("main").SelectSingleNode(_type).SelectSingleNode(_key).ChildNodes.Count;
    }


    /// <summary>
    /// Reads a stored count from main/inside_count, outside_count or thoughts_count.
    /// Convert.ToInt32 throws on non-numeric text, and any other enum value returns 0.
    /// </summary>
    public int GetQACount(SQAManager.QATYPE _qatype)
    {
        int result = 0;
        switch (_qatype)
        {
            case SQAManager.QATYPE.INSIDE:
                result = Convert.ToInt32(xml_text.SelectSingleNode("main").SelectSingleNode("inside_count").InnerText);
                break;
            case SQAManager.QATYPE.OUTSIDE:
                result = Convert.ToInt32(xml_text.SelectSingleNode("main").SelectSingleNode("outside_count").InnerText);
                break;
            case SQAManager.QATYPE.THOUGHT:
                result = Convert.ToInt32(xml_text.SelectSingleNode("main").SelectSingleNode("thoughts_count").InnerText);
                break;
        }

        return result;
    }

    /// <summary>
    /// Tutorial lines come from main/tutorials/&lt;enum name&gt;, one per child, with the
    /// placeholder when none are found.
    /// </summary>
    public List<string> GetTutorialTextList(TUTORIALTYPE _tutorial)
    {
        List<string> result = new List<string>();

        XmlNode nodes = xml_text.SelectSingleNode("main").SelectSingleNode("tutorials").SelectSingleNode(_tutorial.ToString());


        if (nodes != null)
        {
            for (int i = 0; i < nodes.ChildNodes.Count; i++)
            {
                result.Add(nodes.ChildNodes[i].SelectSingleNode(language_enum.ToString().ToLower()).InnerText);
            }
        }

        if (result.Count <= 0)
        {
            result.Add("#No Text Found.");
        }


        return result;
    }


    /// <summary>
    /// OnLanguageChanged fires only when the language actually changes, but every listener is
    /// refreshed on each call, even with the same language.
    /// </summary>
    public void ChangeLanguague(LANGUAGES _language)
    {
        LANGUAGES previous_language = language_enum;
        language_enum = _language;
        if(previous_language!=language_enum)
        {
            if (OnLanguageChanged != null)
                OnLanguageChanged.Invoke();
        }

        foreach (STextListenerLocalizator listener in text_listener_list)
        {
            listener.RefreshLanguage();
        }
    }

    /// <summary>
    /// Stores the letter as a key path rather than text: for letter_id 3 and answer 2, the
    /// description becomes CAMPLETTER/L3/L3_body2/L3_end. With no QA data for the letter, it stays
    /// CAMPLETTER/.
    /// </summary>
    public void SetLetterText(Inventory.ObjectInventory _obj_inv)
    {
        string letter = "CAMPLETTER/";

        QAData qadata = Singleton.Instance.QAManager.GetQADataWithLetter(_obj_inv.id_letter_camp);

        if (qadata != null)
        {
            letter += "L" + qadata.letter_id +"/"+ "L" + qadata.letter_id + "_body" + qadata.answer + "/" + "L" + qadata.letter_id + "_end";
        }

        _obj_inv.description = letter;
    }

    /// <summary>
    /// Descriptions containing CAMPLETTER are assembled from their path; any other description is a
    /// key under songs_letters with a "description" subkey.
    /// </summary>
    public string GetLetterDescription(Inventory.ObjectInventory _obj)
    {
        if(_obj.description.Contains("CAMPLETTER"))
        {
            return GetLetterText(_obj);
        }
        return GetText("songs_letters", _obj.description, "description");
    }

    /// <summary>
    /// Rebuilds a camp letter from the path written by SetLetterText, looking up the head, body and
    /// end keys under a type chosen by the selected branch.
    /// </summary>
    public string GetLetterText(Inventory.ObjectInventory _obj_inv)
    {
        string[] letter_fragments = new string[3];

        string head;
        string body;
        string end;

        string letter_head = string.Empty;

        switch (Singleton.Instance.QABranchManager.branch_selected)
        {
            case SQABranchManager.BRANCHTYPE.SOLO:
                letter_head = "letter_solo";
                break;
            case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
                letter_head = "letter_heartbroken";
                break;
            case SQABranchManager.BRANCHTYPE.COUPLE:
                letter_head = "letter_couple";
                break;
            // An unmatched branch leaves letter_head empty, so each GetText call below returns
            // "Not found".
            default:
                break;
        }

        string[] delimsiters = new string[] { "/" };

        // CAMPLETTER/L3/L3_body2/L3_end splits into four parts, and fragments 1 to 3 are the keys.
        // A bare CAMPLETTER/ splits into two parts: CAMPLETTER and an empty string.
        letter_fragments = _obj_inv.description.Split(delimsiters[0].ToCharArray());

        // Two or fewer fragments, as with a letter that had no QA data, give the fixed words Head,
        // Body and End.
        if (letter_fragments.Length <= 2)
        {
            head = "Head";
            body = "Body";
            end = "End";
        }
        else
        {
            head = GetText(letter_head, letter_fragments[1]);
            body = GetText(letter_head, letter_fragments[2]);
            end = GetText(letter_head, letter_fragments[3]);
        }

        string complete_letter = head + "\n \n" + body + "\n \n" + end;


        return complete_letter;
    }
}
