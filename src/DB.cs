// The game's data: one sheet of rows per table (the sheets are in DBTypes/).
public static class DB
{
	/// <summary>
	/// Each sheet is made once, when DB is first used. The fields are not readonly, so any code can
	/// swap a whole sheet.
	/// </summary>
	public static DBTypes.SheetTILES TILES = new DBTypes.SheetTILES();
	public static DBTypes.SheetGAMEDATA GAMEDATA = new DBTypes.SheetGAMEDATA();
	/// <summary>
	/// Its rows give Scenes.AddMap the store price list, keyed by googleid.
	/// </summary>
	public static DBTypes.SheetIAP IAP = new DBTypes.SheetIAP();
	public static DBTypes.SheetAUDIO AUDIO = new DBTypes.SheetAUDIO();
	public static DBTypes.SheetENEMIES ENEMIES = new DBTypes.SheetENEMIES();
	public static DBTypes.SheetPOWERUPS POWERUPS = new DBTypes.SheetPOWERUPS();
	public static DBTypes.SheetWEAPONS WEAPONS = new DBTypes.SheetWEAPONS();
	public static DBTypes.SheetSHAMUSDATA SHAMUSDATA = new DBTypes.SheetSHAMUSDATA();
	public static DBTypes.SheetPOWERTILES POWERTILES = new DBTypes.SheetPOWERTILES();
	/// <summary>
	/// Scenes.AddArt registers a character prefab under "Heroes/" plus the Prefab of each row here,
	/// and does the same for ENEMIES under "Enemies/".
	/// </summary>
	public static DBTypes.SheetHEROES HEROES = new DBTypes.SheetHEROES();
	public static DBTypes.SheetACHIEVEMENTS ACHIEVEMENTS = new DBTypes.SheetACHIEVEMENTS();
	public static DBTypes.SheetCOPY COPY = new DBTypes.SheetCOPY();
	public static DBTypes.SheetHERO_LEVELS HERO_LEVELS = new DBTypes.SheetHERO_LEVELS();
	/// <summary>
	/// Its Length sets the maximum of the level sliders and the number of Level_ areas on the world
	/// map.
	/// </summary>
	public static DBTypes.SheetLEVEL_DATA LEVEL_DATA = new DBTypes.SheetLEVEL_DATA();
	public static DBTypes.SheetDIALOGUE DIALOGUE = new DBTypes.SheetDIALOGUE();
	public static DBTypes.SheetACTORS ACTORS = new DBTypes.SheetACTORS();
}
