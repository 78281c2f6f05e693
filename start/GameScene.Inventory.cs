// The game scene's part for the inventory: the inventory menu (SUIInventoryMenu) with its tab
// headers and screens (tools, resources, processed, documents), the object display and the two
// grids; the quick-equip wheel (UIQuickEquipp), the equipped-object icon (UIObjectEquipped), the
// full-screen document viewer (SUIDocumentsObjects), the reward manager that hands objects over, the
// frame that shows an object received (SUIObjectReceived: its icon, outline and name), and the
// prefabs the tools' assets (Resources ObjectAssets/Tools) point at.
// The photo album tab (SPolaroidScreen) joins with the polaroid.
// The menu's root is inactive until SUIInventoryMenu wakes, as in the scene: its Awake switches the
// root on, which wakes the display before the grids and the buttons that ask for it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        // The tabs, in the order the menu pages through them; the headers hold one title each.
        static readonly string[] TABS = { "Tools", "Resources", "Processed", "Documents" };

        static partial void InventoryParts()
        {
            InventoryMenu();
            QuickEquipp();
            ObjectEquipped();
            DocumentsViewer();
            ObjectReceived();
            Kit.Add<SRewardObjectManager>(Kit.Go("RewardObjectManager"));

            // The tools' assets point at their prefabs (art the data file cannot hold): the
            // spyglass's is the equippable that goes to the hand, the guitar's and the camera's are
            // their models (what god mode's "Create Object" places in front of the player).
            foreach (string tool in new[] { "Spyglass", "Guitar", "Polaroid" })
            {
                string name = tool.ToLowerInvariant();
                Resources.Load<ObjectAsset>("ObjectAssets/Tools/" + tool).obj.linked_obj = Host.Asset(() =>
                {
                    GameObject go = new GameObject(name);
                    go.AddComponent<MeshFilter>();
                    go.AddComponent<MeshRenderer>();
                    if (name == "spyglass") go.AddComponent<BESpyglass>();
                    return go;
                });
            }
        }

        static void InventoryMenu()
        {
            GameObject root = Kit.Go("InventoryMenu");
            Canvas menu = Kit.Canvas("InventoryCanvas", root.transform, false);

            GameObject headers = Kit.UI("Headers", menu.transform);
            headers.tag = "HeaderTitles";
            foreach (string tab in TABS)
            {
                Image header = Kit.Image("Header" + tab, headers.transform);
                Kit.Text("Tab" + tab, header.transform, tab);
            }

            // The selected object's name and description, and the groups of action buttons per
            // type (none of the tabs here shows buttons).
            GameObject display = Kit.UI("ObjectDisplay", menu.transform);
            Text name = Kit.Text("Name", display.transform);
            Text description = Kit.Text("Description", display.transform);
            description.gameObject.AddComponent<STextListenerLocalizator>();
            Kit.Add<DisplayButtonsManager>(Kit.UI("DisplayButtons", display.transform));
            Inventory.ObjectDisplay object_display = Kit.Add<Inventory.ObjectDisplay>(display,
                "text_name", name,
                "text_description", description);

            // The shared grid (registered as the menu's grid by its KEY_OBJECT type) shows tools,
            // resources and processed objects; the tools page fills its second grid with the key
            // objects. 4 x 2 slots each.
            GameObject grid = Grid("ObjectGrid", menu.transform, object_display, TYPE_OBJECT_INVENTORY.KEY_OBJECT);
            GameObject key_grid = Grid("KeyObjectGrid", menu.transform, object_display, TYPE_OBJECT_INVENTORY.TOOL);

            // The documents page: the list of letters and the letter shown beside it.
            GameObject documents_display = Kit.UI("DocumentsDisplay", menu.transform);
            GameObject rows = Kit.UI("DocumentRows", documents_display.transform);
            GameObject row = Kit.UI("DocumentRow", rows.transform);
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 30f);
            Kit.Add<SDocumentsObjectButton>(row,
                "arrow_image", Kit.Image("Arrow", row.transform),
                "number_text", Kit.Text("Number", row.transform),
                "name_text", Kit.Text("DocumentName", row.transform));
            Kit.Add<SDocumentsObjectsDisplay>(documents_display,
                "prefab_ko_button", row,
                "panel_parent_buttons", rows);
            GameObject documents_container = Kit.UI("DocumentsContainer", menu.transform);
            Viewer("LetterViewer", documents_container.transform, "LetterText");
            Kit.Add<SDocumentsObjectsContainer>(documents_container);

            // The background behind the display, hidden by the documents page.
            GameObject display_ui = Kit.UI("DisplayUI", menu.transform);
            Kit.Add<SDisplayUI>(display_ui, "display_ui_bg", Kit.Image("DisplayBackground", display_ui.transform).gameObject);

            GameObject tools = Kit.UI("ToolsScreen", menu.transform);
            Kit.Add<ToolsScreen>(tools, "ScreenTitle", TABS[0], "display", display, "container", key_grid, "grid_key_objects", key_grid);
            GameObject resources = Kit.UI("ResourcesScreen", menu.transform);
            Kit.Add<ResourcesScreen>(resources, "ScreenTitle", TABS[1], "display", display, "container", grid,
                "type_screen", TYPE_OBJECT_INVENTORY.RESOURCE);
            GameObject processed = Kit.UI("ProcessedScreen", menu.transform);
            Kit.Add<ProcessedScreen>(processed, "ScreenTitle", TABS[2], "display", display, "container", grid,
                "type_screen", TYPE_OBJECT_INVENTORY.PROCESSED);
            GameObject documents = Kit.UI("DocumentsScreen", menu.transform);
            Kit.Add<DocumentsObjectsScreen>(documents, "ScreenTitle", TABS[3], "display", documents_display, "container", documents_container,
                "type_screen", TYPE_OBJECT_INVENTORY.DOCUMENTS);

            Kit.Add<Menu.SUIInventoryMenu>(root,
                "MenuUI", menu.gameObject,
                "list_screensGO", new List<GameObject> { tools, resources, processed, documents },
                "display_UI", display_ui);
        }

        /// <summary>A grid of slots: its first child is the slot it copies, the icon button inside it.</summary>
        static GameObject Grid(string _name, Transform _parent, Inventory.ObjectDisplay _display, TYPE_OBJECT_INVENTORY _type)
        {
            GameObject grid = Kit.UI(_name, _parent);
            grid.AddComponent<GridLayoutGroup>().constraintCount = 4;
            GameObject slot = Kit.UI("Slot", grid.transform);
            Kit.Image("Icon", slot.transform).gameObject.AddComponent<Inventory.GridIconButton>();
            Kit.Add<Inventory.ObjectGrid>(grid,
                "size_x", 4,
                "size_y", 2,
                "object_display", _display,
                "type_grid", _type);
            return grid;
        }

        /// <summary>A paper viewer: the document's image and its text.</summary>
        static void Viewer(string _name, Transform _parent, string _text)
        {
            Image image = Kit.Image(_name, _parent);
            Kit.Add<SDocumentViewer>(image.gameObject,
                "image_document", image,
                "text_document", Kit.Text(_text, image.transform),
                "type_document", TYPE_DOCUMENT.PAPER);
        }

        static void QuickEquipp()
        {
            GameObject quick = Kit.Go("UIQuickEquipp");
            Canvas canvas = Kit.Canvas("QuickEquippCanvas", quick.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            GameObject wheel = Kit.UI("Wheel", canvas.transform);
            Kit.Add<UIQuickEquipp>(quick,
                "canvas_go", canvas.gameObject,
                "canvas_group", canvas.GetComponent<CanvasGroup>(),
                "icon_up", Kit.Image("IconUp", wheel.transform).gameObject,
                "icon_down", Kit.Image("IconDown", wheel.transform).gameObject,
                "icon_left", Kit.Image("IconLeft", wheel.transform).gameObject,
                "icon_right", Kit.Image("IconRight", wheel.transform).gameObject);
        }

        static void ObjectEquipped()
        {
            GameObject equipped = Kit.Go("UIObjectEquipped");
            Canvas canvas = Kit.Canvas("ObjectEquippedCanvas", equipped.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Kit.Add<UIObjectEquipped>(equipped, "icon_equipped", Kit.Image("IconEquipped", canvas.transform));
        }

        static void ObjectReceived()
        {
            // Its canvas is inactive in the scene: SUIObjectReceived's Awake switches it on and off.
            GameObject received = Kit.Go("UIObjectReceived");
            Canvas canvas = Kit.Canvas("ObjectReceivedCanvas", received.transform, false);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Kit.Add<SUIObjectReceived>(received,
                "img_obj", Kit.Image("ObjectIcon", canvas.transform),
                "img_obj_outline", Kit.Image("ObjectIconOutline", canvas.transform),
                "txt_name_obj", Kit.Text("ObjectName", canvas.transform));
        }

        /// <summary>The full-screen document viewer (UIDocuments): the paper viewer and the two arrows.</summary>
        static void DocumentsViewer()
        {
            GameObject documents = Kit.Go("UIDocuments");
            Canvas canvas = Kit.Canvas("DocumentsCanvas", documents.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Viewer("PaperViewer", canvas.transform, "PaperText");
            GameObject arrows = Kit.UI("Arrows", canvas.transform);
            Kit.Image("ArrowLeft", arrows.transform);
            Kit.Image("ArrowRight", arrows.transform);
            Kit.Add<SUIDocumentsObjects>(documents, "type_UI", TYPE_DOCUMENT.PAPER, "arrows_go", arrows);
        }
    }
}
