/*
 * A Unity IMGUI screen for writing a mission file. OnGUI runs on every GUI event and draws
 * whichever page mainMenu names. Each page edits some public string fields and has a Back button
 * that returns to the main page, whose buttons switch pages or call save. save streams those
 * fields into XML through writeSide and writeGround, which share the writer field and so only work
 * inside save's using block. The hint text set in Awake is also the starting value of each field,
 * and it is written out unchanged if never edited.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// Mission editor.
/// </summary>
public class MissionEditor : MonoBehaviour 
{
    /// <summary>
    /// Each value selects one draw method in OnGUI; Main is the first member, so the default of
    /// mainMenu opens the editor on the main page.
    /// </summary>
    enum Pages
    {
        Main,
        Title,
        Map,
        Units,
        Placement
    };

    /// <summary>
    /// Button handlers only set this field, and the chosen page appears on the next GUI pass,
    /// because OnGUI redraws from scratch every event.
    /// </summary>
    private Pages mainMenu;
    /// <summary>
    /// This is set once in Awake, so the main buttons keep the spacing of the starting screen
    /// height. With a height of 1080 it is 540, and the four buttons sit at y 240, 365, 490 and
    /// 615: each is 100 tall with 25 between.
    /// </summary>
    private int yScreenCenter;

    //Text Fields
    public string textFieldTitle;
    public string textFieldMode;
    public string textFieldDescription;
    public string textFieldWin;
    public string textFieldBudget;
    public string textFieldMap;
    public string textFieldBlueAircraft;
    public string textFieldRedAircraft;
    public string textFieldBlueBases;
    public string textFieldBlueSams;
    public string textFieldRedBases;
    public string textFieldRedSams;

    //Save .xml file
    private XmlWriter writer;
    /// <summary>
    /// This is rebuilt on each save, so both this field and writer only hold meaning during a save
    /// call.
    /// </summary>
    private XmlWriterSettings settings;

	// Use this for initialization
	private void Awake ()
    {
        yScreenCenter = Screen.height / 2;

        // Each hint becomes the field's editable text, so the user types over it in place.
        textFieldTitle = "Input Title Here";
        textFieldMode = "Single or Multi Player";
        textFieldDescription = "Input Mission Description Here";
        textFieldWin = "Set Win Condition; All: Air, Ground, C&C, SAM, Airfields";
        textFieldBudget = "Set Budget Amount";
        textFieldMap = "Input Map Image Name Here";
        textFieldBlueAircraft = "Blue Aircraft, comma separated: Fighter Blue, Bomber Blue";
        textFieldRedAircraft = "Red Aircraft, comma separated: Fighter Red, Tanker Red";
        textFieldBlueBases = "Blue Bases, name x,z; name x,z: Airfield Blue -25,-25";
        textFieldBlueSams = "Blue SAM Sites, name x,z; name x,z: SAM Blue -20,-30";
        textFieldRedBases = "Red Bases, name x,z; name x,z: Airfield Red 25,25";
        textFieldRedSams = "Red SAM Sites, name x,z; name x,z: SAM Red 30,20";
	}
	
	private void Start ()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// Raises the GUI event.
    /// </summary>
    private void OnGUI()
    {
        // No case falls through, and a value outside the enum draws nothing.
        switch(mainMenu)
        {
            case Pages.Main:
                drawMain();
                break;
            case Pages.Title:
                drawTitle_Description();
                break;
            case Pages.Map:
                drawMap();
                break;
            case Pages.Units:
                drawUnits();
                break;
            case Pages.Placement:
                drawUnitPlacement();
                break;
        }
    }

    /// <summary>
    /// Draws the main.
    /// </summary>
    private void drawMain()
    {
        // Subtracting half the 200 width centres each button horizontally.
        if(GUI.Button(new Rect(Screen.width / 2 - 100, yScreenCenter - 300, 200, 100), "Set Title & Add Description"))
        {
            mainMenu = Pages.Title;
        }

        if(GUI.Button(new Rect(Screen.width / 2 - 100, yScreenCenter - 175, 200, 100), "Set Map"))
        {
            mainMenu = Pages.Map;
        }

        if(GUI.Button(new Rect(Screen.width / 2 - 100, yScreenCenter - 50, 200, 100), "Select Units"))
        {
            mainMenu = Pages.Units;
        }

        if(GUI.Button(new Rect(Screen.width / 2 - 100, yScreenCenter + 75, 200, 100), "Place Ground Units"))
        {
            mainMenu = Pages.Placement;
        }

        // This uses the same rectangle as drawBack, so Save and Back occupy one spot and only one
        // appears per page.
        if(GUI.Button(new Rect(10, Screen.height - 60, 100, 50), "Save"))
        {
            save();
        }
    }

    /// <summary>
    /// Draws the Back button, at the bottom left as the main menu's pages have it.
    /// </summary>
    private void drawBack()
    {
        if(GUI.Button(new Rect(10, Screen.height - 60, 100, 50), "Back"))
        {
            mainMenu = Pages.Main;
        }
    }

    /// <summary>
    /// Writes the mission to "title.xml" in the working folder, in the form XMLParser reads; both
    /// sides get the one budget, and fog of war is off.
    /// </summary>
    private void save()
    {
        settings = new XmlWriterSettings();
        settings.Indent = true;
        // The file name is the title text plus .xml, and XmlWriter.Create replaces an existing
        // file of that name. The using block disposes the writer, flushing and closing the file
        // even if a write throws.
        using (writer = XmlWriter.Create(textFieldTitle + ".xml", settings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("Mission");
            writer.WriteElementString("Title", textFieldTitle);
            writer.WriteElementString("Description", textFieldDescription);
            writer.WriteElementString("Mode", textFieldMode);
            writer.WriteElementString("WinCond", textFieldWin);
            writer.WriteElementString("FogOfWar", "false");
            writer.WriteElementString("Map", textFieldMap);
            // Red is written before Blue, and both get the same Budget text inside writeSide.
            writeSide("Red", textFieldRedAircraft, textFieldRedBases, textFieldRedSams);
            writeSide("Blue", textFieldBlueAircraft, textFieldBlueBases, textFieldBlueSams);
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }

    /// <summary>
    /// This writes one team element. It holds the shared Budget, one Aircraft element per comma
    /// item, then the Samsite entries, then the Ground entries.
    /// </summary>
    private void writeSide(string side, string aircraft, string bases, string sams)
    {
        writer.WriteStartElement(side);
        writer.WriteElementString("Budget", textFieldBudget);
        // For example, "Fighter Blue, Bomber Blue" splits into "Fighter Blue" and " Bomber Blue",
        // and Trim drops the leading space. Repeated names give repeated elements.
        foreach(string plane in aircraft.Split(','))
        {
            writer.WriteElementString("Aircraft", plane.Trim());
        }
        writeGround("Samsite", sams);
        writeGround("Ground", bases);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each unit is a prefab name and its "x,z" position after the last space, units apart by ';'.
    /// </summary>
    private void writeGround(string element, string units)
    {
        foreach(string unit in units.Split(';'))
        {
            // Trimming removes the spaces around each ';', so the text "SAM Blue -20,-30; SAM Red
            // 30,20" gives a second entry that starts at "SAM".
            string entry = unit.Trim();
            // The last space is used so prefab names that contain spaces stay whole. For "Airfield
            // Blue -25,-25" the type becomes "Airfield Blue" and the element text becomes
            // "-25,-25".
            int space = entry.LastIndexOf(' ');
            writer.WriteStartElement(element);
            writer.WriteAttributeString("type", entry.Substring(0, space));
            writer.WriteString(entry.Substring(space + 1));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Draws the title_ description.
    /// </summary>
    private void drawTitle_Description()
    {
        // TextField returns the edited text, and assigning it back on every pass is what keeps the
        // edits. The final argument caps the length, here at 50 characters.
        textFieldTitle = GUI.TextField(new Rect(10, 10, 200, 20), textFieldTitle, 50);
        textFieldMode = GUI.TextField(new Rect(10, 50, 200, 20), textFieldMode, 22);
        textFieldDescription = GUI.TextField(new Rect(10, 90, 500, 100), textFieldDescription, 500);
        textFieldWin = GUI.TextField(new Rect(10, 210, 500, 20), textFieldWin, 60);
        textFieldBudget = GUI.TextField(new Rect(10, 250, 200, 20), textFieldBudget, 20);
        drawBack();
    }

    /// <summary>
    /// Drawsthe map.
    /// </summary>
    private void drawMap()
    {
        // The name of a PNG beside the mission, without its extension.
        textFieldMap = GUI.TextField(new Rect(10, 10, 200, 20), textFieldMap, 50);
        drawBack();
    }

    /// <summary>
    /// Draws the units.
    /// </summary>
    private void drawUnits()
    {
        // Aircraft prefab names, as Prefabs/Blue/Air and Prefabs/Red/Air hold them.
        textFieldBlueAircraft = GUI.TextField(new Rect(10, 10, 500, 20), textFieldBlueAircraft, 200);
        textFieldRedAircraft = GUI.TextField(new Rect(10, 50, 500, 20), textFieldRedAircraft, 200);
        drawBack();
    }

    /// <summary>
    /// Draws the unit placement.
    /// </summary>
    private void drawUnitPlacement()
    {
        // The four placement fields stack 40 pixels apart, each capped at 200 characters.
        textFieldBlueBases = GUI.TextField(new Rect(10, 10, 500, 20), textFieldBlueBases, 200);
        textFieldBlueSams = GUI.TextField(new Rect(10, 50, 500, 20), textFieldBlueSams, 200);
        textFieldRedBases = GUI.TextField(new Rect(10, 90, 500, 20), textFieldRedBases, 200);
        textFieldRedSams = GUI.TextField(new Rect(10, 130, 500, 20), textFieldRedSams, 200);
        drawBack();
    }
}
