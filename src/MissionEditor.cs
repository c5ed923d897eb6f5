using UnityEngine;
using System.Xml;

/// <summary>
/// Mission editor.
/// </summary>
public class MissionEditor : MonoBehaviour 
{
    enum Pages
    {
        Main,
        Title,
        Map,
        Units,
        Placement
    };

    /// <summary>
    /// Defaults to Main (the first enum value), so the editor opens on the button page.
    /// </summary>
    private Pages mainMenu;
    private int yScreenCenter;

    //Text Fields
    public string textFieldTitle;
    public string textFieldMode;
    public string textFieldDescription;
    public string textFieldWin;
    public string textFieldBudget;

    //Save .xml file
    private XmlWriter writer;
    private XmlWriterSettings settings;

	// Use this for initialization
	private void Awake ()
    {
        // Cached once in Awake; a window resize afterwards does not move the buttons.
        yScreenCenter = Screen.height / 2;

        textFieldTitle = "Input Title Here";
        textFieldMode = "Single or Multi Player";
        textFieldDescription = "Input Mission Description Here";
        textFieldWin = "Set Win Condition; All: Air, Ground, C&C, SAM, Airfields";
        textFieldBudget = "Set Budget Amount";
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
        // Runs every OnGUI call; only one page is drawn per pass, chosen by mainMenu.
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
        // Buttons are 200 wide and 100 tall, spaced 125 apart from centre-300 to centre+75, so the
        // column needs about 475 pixels of height.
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

        if(GUI.Button(new Rect(10, Screen.height - 60, 100, 50), "Save"))
        {
        }
    }

    /// <summary>
    /// Draws the title_ description.
    /// </summary>
    private void drawTitle_Description()
    {
        // Each field caps input length: title 50, mode 22, description 500, win condition 60,
        // budget 20 characters.
        textFieldTitle = GUI.TextField(new Rect(10, 10, 200, 20), textFieldTitle, 50);
        textFieldMode = GUI.TextField(new Rect(10, 50, 200, 20), textFieldMode, 22);
        textFieldDescription = GUI.TextField(new Rect(10, 90, 500, 100), textFieldDescription, 500);
        textFieldWin = GUI.TextField(new Rect(10, 210, 500, 20), textFieldWin, 60);
        // Budget is kept as free text; nothing here checks that it is a number.
        textFieldBudget = GUI.TextField(new Rect(10, 250, 200, 20), textFieldBudget, 20);
    }

    /// <summary>
    /// Drawsthe map.
    /// </summary>
    private void drawMap()
    {

    }

    /// <summary>
    /// Draws the units.
    /// </summary>
    private void drawUnits()
    {

    }

    /// <summary>
    /// Draws the unit placement.
    /// </summary>
    private void drawUnitPlacement()
    {

    }
}
