/*
 * Holds static references to single scene components, so any script can reach them as
 * The.something. Each field stays null until a component assigns itself, as Tutorial does in
 * Awake. As statics, the fields keep their values across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class The : MonoBehaviour
{
	public static Background background;
	public static GenerateTrack generateTrack;
	public static GuiControl guiControl ;
	public static PlayerControl playerControl ;
	public static GameLogic gameLogic ;
	public static GameCamera gameCamera ;
	public static Tutorial tutorial;
	public static Sound sound;
	public static OfflineBonus offlineBonus;
	public static Challenges challanges;
	public static RacingControl racingControl;
	public static FinishLine finishline;
	public static BotBoat boss;
	public static Purchaser purchaser;
    public static OptionsMenu optionsMenu;
    public static MissionScreen missionScreen;
    public static LuckyFindScreen luckyFindScreen;
    public static ShopMenu shopMenu;
    public static ResourceManager resources;
}
