/*
 * Builds one localized XML text file from a set of Google Sheets list feeds and saves it under
 * Assets/Scripts/Texts. Parse fetches a feed by spreadsheet ID, and callers hand each feed to the
 * component through a write-only property. CreateXMLTEST must run first: it records the file name,
 * builds an empty document with a "main" root and one child per section, and saves that skeleton.
 * IterateThroughWorksheet then reads every stored feed, writes each row as an element whose
 * children hold one text per language column, and saves to the same path. Group names carry over
 * between sections through shared local strings, so row order inside each sheet matters.
 */
using UnityEngine;
using Google.GData.Client;
using Google.GData.Spreadsheets;

using System.Xml.Linq;


public class SSpreadsheetParser : MonoBehaviour
{
    /// <summary>
    /// Google sheets
    /// </summary>
    //UI Spreadsheet vars
    private ListFeed ui_list;
    //Objects Spreadsheet vars
    private ListFeed objects_list;

    //Questions Spreadsheet vars
    private ListFeed qa_list_couple;
    /// <summary>
    /// Like the other feed fields, this stays null until its property is set, and
    /// IterateThroughWorksheet reads Entries on every one of them, so a feed left unset makes that
    /// call throw a NullReferenceException.
    /// </summary>
    private ListFeed qa_list_solo;
    private ListFeed qa_list_heartbroken;
    private ListFeed qa_list_branch;

    private ListFeed conversations_list;
    private ListFeed tutorials_list;
    private ListFeed tutorials_keyboard_list;
    //Letters Spreadsheet vars
    private ListFeed letter_solo_list;
    private ListFeed letter_heartbroken_list;
    private ListFeed letter_couple_list;
    //Instructions Spreadsheet vars
    private ListFeed controls_screen;
    //Sentences Spreadsheet vars
    private ListFeed menu_questions;
    private ListFeed archipelago_intro_sentences;
    private ListFeed mission_sentences;
    private ListFeed misc_sentences;
    private ListFeed pimpollo_sentences;
    private ListFeed credits;
    //Ghost Sentences Spreadsheet vars
    private ListFeed ghost_sentences_heartbroken;
    private ListFeed ghost_sentences_solo;
    private ListFeed ghost_sentences_couple;
    //InquisitionTale Spreadsheet vars
    private ListFeed inquisition_tale_heartbroken;
    private ListFeed inquisition_tale_solo;
    private ListFeed inquisition_tale_couple;
    //Songs Spreadsheet vars
    private ListFeed songs_letters_list;

    private ListFeed letters_name_list;


    /// <summary>
    /// Methods to set the spreadsheets to be parsed and then read/written in xml
    /// </summary>
    public ListFeed UIList
    {
        // Every property in this block only has a setter, and none of them fetch anything. The
        // caller gets a feed from Parse and assigns it here, and the feed is read later, once, by
        // IterateThroughWorksheet.
        set { ui_list = value; }
    }

    /// <summary>
    /// The rows of this feed go into the "objects_description" section, not into a section named
    /// after the property.
    /// </summary>
    public ListFeed ObjectsList
    {
        set { objects_list = value; }
    }

    public ListFeed QAListCouple
    {
        set { qa_list_couple = value; }
    }

    public ListFeed QAListSolo
    {
        set { qa_list_solo = value; }
    }
    
    public ListFeed QAListHeartbroken
    {
        set { qa_list_heartbroken = value; }
    }

    /// <summary>
    /// Unlike the other QA feeds, which are flat, this one is grouped: rows whose key contains "Q"
    /// open a group and the rows after them fill it.
    /// </summary>
    public ListFeed QAListBranch
    {
        set { qa_list_branch = value; }
    }

    /// <summary>
    /// Rows are grouped by "C" header rows and filled by "I" item rows, under the "conversations"
    /// section.
    /// </summary>
    public ListFeed ConversationList
    {
        set { conversations_list = value; }
    }

    public ListFeed TutorialsList
    {
        set { tutorials_list = value; }
    }

    /// <summary>
    /// Parsed with the same block and counter logic as TutorialsList but written to
    /// "tutorials_keyboard"; the counter is reset before this feed is walked.
    /// </summary>
    public ListFeed TutorialsKeyboardList
    {
        set { tutorials_keyboard_list = value; }
    }
    public ListFeed LetterSoloList
    {
        set { letter_solo_list = value; }
    }

    public ListFeed LetterHeartbrokenList
    {
        set { letter_heartbroken_list = value; }
    }

    public ListFeed LetterCoupleList
    {
        set { letter_couple_list = value; }
    }

    public ListFeed ControlsScreen
    {
        set { controls_screen = value; }
    }
   
    public ListFeed MenuQuestions
    {
        set { menu_questions = value; }
    }

    public ListFeed ArchipelagoIntroSentences
    {
        set { archipelago_intro_sentences = value; }
    }

    public ListFeed MissionSentences
    {
        set { mission_sentences = value; }
    }
    /// <summary>
    /// Written to the "misc" section.
    /// </summary>
    public ListFeed MiscSentences
    {
        set { misc_sentences = value; }
    }

    /// <summary>
    /// Parsed with the same "C"/"I" grouping as ConversationList.
    /// </summary>
    public ListFeed PimpolloSentences
    {
        set { pimpollo_sentences = value; }
    }

    /// <summary>
    /// Rows whose key contains "CATEGORY" open a group that also stores its own translated title;
    /// all other rows are entries of the latest category.
    /// </summary>
    public ListFeed Credits
    {
        set { credits = value; }
    }

    public ListFeed GhostSentencesHeartbroken
    {
        set { ghost_sentences_heartbroken = value; }
    }

    public ListFeed GhostSentencesSolo
    {
        set { ghost_sentences_solo = value; }
    }

    public ListFeed GhostSentencesCouple
    {
        set { ghost_sentences_couple = value; }
    }

    public ListFeed InquisitionTaleHeartbroken
    {
        set { inquisition_tale_heartbroken = value; }
    }

    public ListFeed InquisitionTaleSolo
    {
        set { inquisition_tale_solo = value; }
    }

    public ListFeed InquisitionTaleCouple
    {
        set { inquisition_tale_couple = value; }
    }

    /// <summary>
    /// Written to the "songs_letters" section, with groups opened by keys containing "SL".
    /// </summary>
    public ListFeed SongsLettersList
    {
        set { songs_letters_list = value; }
    }

    /// <summary>
    /// Written to the "letters_name" section, with groups opened by keys containing the lowercase
    /// text "letter"; the match is case-sensitive.
    /// </summary>
    public ListFeed LettersNameList
    {
        set { letters_name_list = value; }
    }

    //xml file
    string xml_file_name;
    /// <summary>
    /// Null until CreateXMLTEST builds it. IterateThroughWorksheet dereferences it on its first
    /// step, so calling that method first throws. A second CreateXMLTEST call replaces the document
    /// and drops anything already filled in.
    /// </summary>
    XDocument doc;

    /// <summary>
    /// Stores this component in Singleton.Instance.XMLParser when Unity wakes the object.
    /// </summary>
    void Awake()
    {
        Singleton.Instance.XMLParser = this;

      
    }

    /// <summary>
    /// Returns the feed from SGoogleServiceConnection.GetSpreadsheet unchanged. Nothing is stored,
    /// so the result only takes part in the XML once the caller assigns it to one of the properties
    /// above.
    /// </summary>
    public ListFeed Parse(string _spreadsheet_ID)
    {
        return SGoogleServiceConnection.GetSpreadsheet(_spreadsheet_ID);
    }


    /// <summary>
    /// Fills each section of doc from its feed in a fixed order and then saves the file. Column 0
    /// of a row is its key and becomes an element name; columns 1 and up hold the text per
    /// language. An XElement name must be a valid XML name, so a key with a space, a leading digit
    /// or a "*" throws and stops the whole run before anything is saved.
    /// </summary>
    public void IterateThroughWorksheet()
    {

        // Iterate through each row, adding its cell values to the xml.
        foreach (ListEntry row in ui_list.Entries)
        {
            // Flat section: each row becomes one element named by its key. For example, a row
            // "PLAY" with two language columns gives a PLAY element with two language children
            // under ui.
            doc.Element("main").Element("ui").Add(new XElement(row.Elements[0].Value));
            // Starts at 1 because column 0 is the key. Column i is stored under the language whose
            // LANGUAGES value is i-1, so the sheet's column order must match the enum's numeric
            // order.
            for (int i = 1; i < row.Elements.Count; i++)
            {
                // If the sheet has more language columns than LANGUAGES defines, the cast gives a
                // value with no name, ToString returns digits such as "5", and XElement rejects
                // that name.
                LANGUAGES lang = (LANGUAGES)(i - 1);
                // Element returns the first child with this name. A duplicate key therefore adds a
                // second, empty element, and this row's texts are appended to the first one.
                doc.Element("main").Element("ui").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        // Same flat layout as the ui section, written under objects_description.
        foreach (ListEntry row in objects_list.Entries)
        {
            doc.Element("main").Element("objects_description").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("objects_description").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        // The three QA feeds and the three letter feeds below all use this flat
        // one-element-per-row layout.
        foreach (ListEntry row in qa_list_couple.Entries)
        {
            doc.Element("main").Element("qa_couple").Add(new XElement(row.Elements[0].Value));
           
                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("qa_couple").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }      
        }
        
        foreach (ListEntry row in qa_list_solo.Entries)
        {
            doc.Element("main").Element("qa_solo").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("qa_solo").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        foreach (ListEntry row in qa_list_heartbroken.Entries)
        {
            doc.Element("main").Element("qa_heartbroken").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("qa_heartbroken").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        foreach (ListEntry row in letter_solo_list.Entries)
        {
            doc.Element("main").Element("letter_solo").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("letter_solo").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }
        
        foreach (ListEntry row in letter_heartbroken_list.Entries)
        {
            doc.Element("main").Element("letter_heartbroken").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("letter_heartbroken").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        foreach (ListEntry row in letter_couple_list.Entries)
        {
            doc.Element("main").Element("letter_couple").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("letter_couple").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }

        // Holds the name of the group that is currently open. It is shared by every grouped
        // section below and never cleared, so each grouped sheet must start with a header row;
        // otherwise its first item rows look up the last group name from an earlier section.
        string general_conversation_name = string.Empty;

        foreach (ListEntry row in conversations_list.Entries)
        {
            // The "C" test comes before the "I" test, so a key containing both letters opens a
            // group. A key containing neither letter is skipped.
            if (row.Elements[0].Value.Contains("C"))
            {
                // The group name joins the key and column 1 with an underscore. For example, key
                // "C1" with "intro" in column 1 gives "C1_intro". For header rows, column 1 is a
                // label, not a translation.
                doc.Element("main").Element("conversations").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                general_conversation_name = row.Elements[0].Value + "_" + row.Elements[1].Value;
            }
            else if (row.Elements[0].Value.Contains("I"))
            {
                // Item rows are added under the group opened most recently in this section, with
                // the usual one child per language.
                doc.Element("main").Element("conversations").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));
                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("conversations").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }
        
        // Same "C" header and "I" item logic as the conversations section, using the same shared
        // group name.
        foreach (ListEntry row in pimpollo_sentences.Entries)
        {
            if (row.Elements[0].Value.Contains("C"))
            {
                doc.Element("main").Element("pimpollo_sentences").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                general_conversation_name = row.Elements[0].Value + "_" + row.Elements[1].Value;
            }
            else if (row.Elements[0].Value.Contains("I"))
            {
                doc.Element("main").Element("pimpollo_sentences").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));
                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("pimpollo_sentences").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        
        foreach (ListEntry row in menu_questions.Entries)
        {
            // Here a header is any key containing "_", and every other row is an item, so no row
            // is skipped.
            if (row.Elements[0].Value.Contains("_"))
            {
                // Unlike the "C" headers, the key and column 1 are joined with no separator. For
                // example, key "MQ_" with "main" in column 1 gives "MQ_main".
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("menu_questions").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("menu_questions").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("menu_questions").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in qa_list_branch.Entries)
        {
            // Any key containing "Q" opens a group named key plus column 1 with no separator, and
            // every other row becomes an item of that group.
            if (row.Elements[0].Value.Contains("Q"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("qa_branch").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("Q"))
            {
                doc.Element("main").Element("qa_branch").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("qa_branch").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }
        //Archipelago sentences
        foreach (ListEntry row in archipelago_intro_sentences.Entries)
        {
            // Same "_" header rule and naming as menu_questions.
            if (row.Elements[0].Value.Contains("_"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("archipelago_intro_sentences").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("archipelago_intro_sentences").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("archipelago_intro_sentences").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        //Studio sentences and conversations

        string tutorial_name = string.Empty;
        // Name of the current numbered block ("p0", "p1", ...) inside a tutorial. Like
        // tutorial_name, it is not reset between the two tutorial feeds.
        string question_conversation_name = string.Empty;

        //TUTORIALS
        
        int counter = -1;  //reset the tutorial counter to -1 on every tutorial change
        // The counter encodes the block state. A value of -1 means items go directly under the
        // tutorial element, and 0 or more means items go into block "p" plus counter. Trace: T1
        // sets -1, I1 goes under the tutorial, a "*" row sets 0 and adds p0, I2 goes into p0, and
        // another "*" adds p1.
        foreach (ListEntry row in tutorials_list.Entries)
        {
            // Tested before "S" and "I", so a key containing "T" always opens a plain tutorial.
            // The continue keeps header rows away from the "*" check below.
            if (row.Elements[0].Value.Contains("T"))
            {
                counter = -1;
                doc.Element("main").Element("tutorials").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                tutorial_name = row.Elements[0].Value + "_" + row.Elements[1].Value;
                continue;
            }
            else if (row.Elements[0].Value.Contains("S"))
            {
                // An "S" header opens a tutorial that starts inside a block right away: p0 is
                // created and the counter is set to 0, so the following "I" rows land in p0.
                doc.Element("main").Element("tutorials").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                tutorial_name = row.Elements[0].Value + "_" + row.Elements[1].Value;

                doc.Element("main").Element("tutorials").Element(tutorial_name).Add(new XElement("p0"));
                counter = 0;
                question_conversation_name = "p" + counter;
                continue;
            }
            else if (row.Elements[0].Value.Contains("I"))
            {
                // With no block open, each item becomes a direct child of the current tutorial
                // element.
                if (counter == -1)
                {
                    doc.Element("main").Element("tutorials").Element(tutorial_name).Add(new XElement(row.Elements[0].Value));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("tutorials").Element(tutorial_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
                else if (counter != -1)
                { 
                    // With a block open, the item goes into the current pN element of the current
                    // tutorial.
                    doc.Element("main").Element("tutorials").Element(tutorial_name).Element(question_conversation_name).Add(new XElement(row.Elements[0].Value));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("tutorials").Element(tutorial_name).Element(question_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
            }

            // This check runs after the branches above for any row that did not continue. It opens
            // the next block p(counter+1), and the row's own key is not written. From a -1 state
            // the first "*" row therefore opens p0.
            if (row.Elements[0].Value.Contains("*"))
            {
                counter = counter + 1; 
                doc.Element("main").Element("tutorials").Element(tutorial_name).Add(new XElement("p" + counter));
                question_conversation_name = "p" + counter;
            }
        }
        
        counter = -1;  //reset the tutorial counter to -1 on every tutorial change
        // Repeats the tutorial logic for the keyboard feed. Because tutorial_name still holds the
        // last tutorial of the previous feed, this feed should begin with a "T" or "S" row.
        foreach (ListEntry row in tutorials_keyboard_list.Entries)
        {
            if (row.Elements[0].Value.Contains("T"))
            {
                counter = -1;
                doc.Element("main").Element("tutorials_keyboard").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                tutorial_name = row.Elements[0].Value + "_" + row.Elements[1].Value;
                continue;
            }
            else if (row.Elements[0].Value.Contains("S"))
            {
                doc.Element("main").Element("tutorials_keyboard").Add(new XElement(row.Elements[0].Value + "_" + row.Elements[1].Value));
                tutorial_name = row.Elements[0].Value + "_" + row.Elements[1].Value;

                doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Add(new XElement("p0"));
                counter = 0;
                question_conversation_name = "p" + counter;
                continue;
            }
            else if (row.Elements[0].Value.Contains("I"))
            {
                if (counter == -1)
                {
                    doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Add(new XElement(row.Elements[0].Value));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
                else if (counter != -1)
                {
                    doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Element(question_conversation_name).Add(new XElement(row.Elements[0].Value));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Element(question_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
            }

            if (row.Elements[0].Value.Contains("*"))
            {
                counter = counter + 1;
                doc.Element("main").Element("tutorials_keyboard").Element(tutorial_name).Add(new XElement("p" + counter));
                question_conversation_name = "p" + counter;
            }
        }

        // Flat layout, one element per row, like the ui section.
        foreach (ListEntry row in controls_screen.Entries)
        {
            doc.Element("main").Element("controls_screen").Add(new XElement(row.Elements[0].Value));
            for (int i = 1; i < row.Elements.Count; i++)
            {
                LANGUAGES lang = (LANGUAGES)(i - 1);
                doc.Element("main").Element("controls_screen").Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
            }
        }


        foreach (ListEntry row in mission_sentences.Entries)
        {
            // A key containing "M" opens a group, tested before "I". Other keys without "I" are
            // skipped.
            if (row.Elements[0].Value.Contains("M"))
            {   
                // The group is named by column 1 alone, not by the key. For example, row "M1" with
                // "harbor" gives an element "harbor", so two mission headers with the same column
                // 1 text share one name.
                doc.Element("main").Element("mission_sentences").Add(new XElement(row.Elements[1].Value));
                general_conversation_name = row.Elements[1].Value;
            }
            else if (row.Elements[0].Value.Contains("I"))
            {        
                doc.Element("main").Element("mission_sentences").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));
                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("mission_sentences").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in misc_sentences.Entries)
        {           
            // Same "_" header rule as menu_questions, written to the misc section.
            if (row.Elements[0].Value.Contains("_"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("misc").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("misc").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("misc").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in credits.Entries)
        {
           
            // Contains is case-sensitive, so only keys with uppercase "CATEGORY" open a category.
            // The category element is named by the key itself, so each category key must be
            // unique.
            if (row.Elements[0].Value.Contains("CATEGORY"))
            {
                general_conversation_name = row.Elements[0].Value;
                doc.Element("main").Element("credits").Add(new XElement(general_conversation_name));
                // The translated category title is kept in a fixed CATEGORY_NAME child, filled
                // from this header row's own language columns.
                doc.Element("main").Element("credits").Element(general_conversation_name).Add(new XElement("CATEGORY_NAME"));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("credits").Element(general_conversation_name).Element("CATEGORY_NAME").Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
            else if (!row.Elements[0].Value.Contains("CATEGORY"))
            {
                // Non-category rows become entries of the latest category, each with one child per
                // language.
                doc.Element("main").Element("credits").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("credits").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in ghost_sentences_heartbroken.Entries)
        {         
            // The three ghost sentence feeds use the same "_" header rule and naming as
            // menu_questions.
            if (row.Elements[0].Value.Contains("_"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("ghost_sentences_heartbroken").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("ghost_sentences_heartbroken").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("ghost_sentences_heartbroken").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in ghost_sentences_solo.Entries)
        {
            if (row.Elements[0].Value.Contains("_"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("ghost_sentences_solo").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("ghost_sentences_solo").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("ghost_sentences_solo").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in ghost_sentences_couple.Entries)
        {
            if (row.Elements[0].Value.Contains("_"))
            {
                general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                doc.Element("main").Element("ghost_sentences_couple").Add(new XElement(general_conversation_name));
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("ghost_sentences_couple").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("ghost_sentences_couple").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in inquisition_tale_heartbroken.Entries)
        {
            // Every key containing "_" opens a group. Whether it also contains "Q" decides if the
            // header row carries its own translated question text.
            if (row.Elements[0].Value.Contains("_"))
            {
                if (row.Elements[0].Value.Contains("Q"))
                {
                    // A question group is named key plus "question". For example, key "Q_2" gives
                    // "Q_2question", and the row's language columns are stored in a "question"
                    // child instead of being used for the name.
                    general_conversation_name = row.Elements[0].Value + "question";
                    doc.Element("main").Element("inquisition_tale_heartbroken").Add(new XElement(general_conversation_name));
                    doc.Element("main").Element("inquisition_tale_heartbroken").Element(general_conversation_name).Add(new XElement("question"));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("inquisition_tale_heartbroken").Element(general_conversation_name).Element("question").Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
                else
                {
                    // A plain header joins the key and column 1 with no separator and stores no
                    // text of its own.
                    general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                    doc.Element("main").Element("inquisition_tale_heartbroken").Add(new XElement(general_conversation_name));
                }
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                // Items without "_" go under the latest group, whether or not it was a question
                // group.
                doc.Element("main").Element("inquisition_tale_heartbroken").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("inquisition_tale_heartbroken").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        // Same logic as inquisition_tale_heartbroken, written to its own section.
        foreach (ListEntry row in inquisition_tale_solo.Entries)
        {
            if (row.Elements[0].Value.Contains("_"))
            {
                if (row.Elements[0].Value.Contains("Q"))
                {
                    general_conversation_name = row.Elements[0].Value + "question";
                    doc.Element("main").Element("inquisition_tale_solo").Add(new XElement(general_conversation_name));
                    doc.Element("main").Element("inquisition_tale_solo").Element(general_conversation_name).Add(new XElement("question"));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("inquisition_tale_solo").Element(general_conversation_name).Element("question").Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
                else
                {
                    general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                    doc.Element("main").Element("inquisition_tale_solo").Add(new XElement(general_conversation_name));
                }
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("inquisition_tale_solo").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("inquisition_tale_solo").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        // Same logic again, for the couple variant.
        foreach (ListEntry row in inquisition_tale_couple.Entries)
        {
            if (row.Elements[0].Value.Contains("_"))
            {
                if (row.Elements[0].Value.Contains("Q"))
                {
                    general_conversation_name = row.Elements[0].Value + "question";
                    doc.Element("main").Element("inquisition_tale_couple").Add(new XElement(general_conversation_name));
                    doc.Element("main").Element("inquisition_tale_couple").Element(general_conversation_name).Add(new XElement("question"));
                    for (int i = 1; i < row.Elements.Count; i++)
                    {
                        LANGUAGES lang = (LANGUAGES)(i - 1);
                        doc.Element("main").Element("inquisition_tale_couple").Element(general_conversation_name).Element("question").Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                    }
                }
                else
                {
                    general_conversation_name = row.Elements[0].Value + row.Elements[1].Value;
                    doc.Element("main").Element("inquisition_tale_couple").Add(new XElement(general_conversation_name));
                }
            }
            else if (!row.Elements[0].Value.Contains("_"))
            {
                doc.Element("main").Element("inquisition_tale_couple").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("inquisition_tale_couple").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in songs_letters_list.Entries)
        {
            // A key containing "SL" opens a group named by the key. Every other row, including one
            // with an empty key, is treated as an item, and an empty key cannot become an element
            // name.
            if (row.Elements[0].Value.Contains("SL"))
            {
                doc.Element("main").Element("songs_letters").Add(new XElement(row.Elements[0].Value));
                general_conversation_name = row.Elements[0].Value;
    
            }
            else
            {
                // Items are added under the last "SL" group, each with one child per language.
                doc.Element("main").Element("songs_letters").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("songs_letters").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        foreach (ListEntry row in letters_name_list.Entries)
        {
            // A key containing lowercase "letter" opens a group named by the key, and all other
            // rows are items of that group.
            if (row.Elements[0].Value.Contains("letter"))
            {
                doc.Element("main").Element("letters_name").Add(new XElement(row.Elements[0].Value));
                general_conversation_name = row.Elements[0].Value;

            }
            else
            {
                doc.Element("main").Element("letters_name").Element(general_conversation_name).Add(new XElement(row.Elements[0].Value));

                for (int i = 1; i < row.Elements.Count; i++)
                {
                    LANGUAGES lang = (LANGUAGES)(i - 1);
                    doc.Element("main").Element("letters_name").Element(general_conversation_name).Element(row.Elements[0].Value).Add(new XElement(lang.ToString().ToLower(), row.Elements[i].Value));
                }
            }
        }

        // The path is relative to the process working directory, which in the Unity editor is the
        // project folder. XDocument.Save overwrites the skeleton written by CreateXMLTEST. The
        // folder must already exist.
        if (!string.IsNullOrEmpty(xml_file_name))
        {
            doc.Save("Assets/Scripts/Texts/" + xml_file_name + ".xml");
        }
        else
        {
            // A null or empty name falls back to this fixed file, the same fallback CreateXMLTEST
            // uses, so both saves still target one path.
            doc.Save("Assets/Scripts/Texts/noname_file.xml");
        }

        // Logged only after the save returns. An exception during parsing or saving skips this
        // line and leaves the earlier skeleton file on disk.
        Debug.Log("XML Updated");

    }

    /// <summary>
    /// Must be called before IterateThroughWorksheet. It stores the name used by both saves,
    /// creates a fresh document and writes the empty structure to disk at once.
    /// </summary>
    public void CreateXMLTEST(string _file_name)
    {
        xml_file_name = _file_name;
        // Every lookup in IterateThroughWorksheet starts from this "main" root element.
        doc = new XDocument(new XElement("main"));
        // Order of the sections in the saved file comes from this list, not from the order in
        // which IterateThroughWorksheet fills them. A section missing here makes that section's
        // Element lookup return null and the following Add throw.
        doc.Root.Add(new XElement("ui"), new XElement("archipelago_intro_sentences"), new XElement("menu_questions"), new XElement("qa_branch"), new XElement("qa_solo"), new XElement("qa_couple"), new XElement("qa_heartbroken"), new XElement("letter_solo"), new XElement("letter_heartbroken"),
                     new XElement("letter_couple"), new XElement("conversations"), new XElement("tutorials"), new XElement("tutorials_keyboard"), new XElement("controls_screen"), new XElement("mission_sentences"), new XElement("objects_description"), 
                     new XElement("misc"), new XElement("pimpollo_sentences"), new XElement("credits"), new XElement("ghost_sentences_heartbroken"), new XElement("ghost_sentences_solo"),
                     new XElement("ghost_sentences_couple"), new XElement("inquisition_tale_heartbroken"), new XElement("inquisition_tale_solo"), new XElement("inquisition_tale_couple"), new XElement("songs_letters"), new XElement("letters_name"));

        // Same naming rule as the final save: a null or empty name is written as noname_file.xml.
        if (!string.IsNullOrEmpty(_file_name))
        {
            doc.Save("Assets/Scripts/Texts/" + _file_name + ".xml");
        }
        else
        {
            doc.Save("Assets/Scripts/Texts/noname_file.xml");
        }
    }
}
