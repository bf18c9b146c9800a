/*
 * Every raise follows one path: a caller invokes a static OnX, which fetches Instance and creates
 * the hub if none exists. It then calls the matching event's handlers synchronously, in the order
 * they were added, before returning. The only shared state is the one hub and its handler lists,
 * which outlast scene loads, so a handler stays registered until its owner removes it. Nothing is
 * queued or replayed, so a subscriber added after a raise never sees it.
 */
using System;
using UnityEngine;
using DBTypes;

// The game's event hub: scripts subscribe to the events onX of Instance, and the static OnX(...) raise them.
// It creates itself on first use and lives across scenes.
public class TELROZOEvents : MonoBehaviour
{
	/// <summary>
	/// Set only by the Instance getter, so a TELROZOEvents component added to a scene by hand is
	/// never returned.
	/// </summary>
	private static TELROZOEvents _instance;
	public static TELROZOEvents Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null. If the hub object
			// is destroyed, the next access builds a new one whose events have no handlers.
			if (null == _instance)
			{
				GameObject go = new GameObject("TELROZOEvents");
				// The new object is a root, so DontDestroyOnLoad applies and the hub with its
				// handlers survives each scene load.
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TELROZOEvents>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// These are field-like events: code outside this class can only add or remove handlers, so
	/// raising is possible only through the static methods below. A handler added twice runs twice
	/// per raise, and removing it once leaves one.
	/// </summary>
	public event Action onAdClosed, onAdDidntPlay, onAdDisplayed, onAudioFadedIn, onAudioFadedOut, onBackEvent,
		onChainReactionStart, onCheckTriggers, onDealDamageToEnemy, onDialogueEnded, onFlee, onFleeComplete, onGameStart,
		onHeroAttackCompleted, onHeroDied, onHeroMeleeAttack, onHeroMeleeAttackStarts, onHeroReachesDestination,
		onHeroReachesHome, onHeroRunOn, onHeroRunOnComplete, onMysteryGiftClosed, onNewInfection, onNukeExploded,
		onRemainingMovesChange, onReshuffleBoard, onReturnToGame, onRunToWaveCommense, onRunToWaveComplete, onShowLevelUp,
		onShowResults, onStopMoving, onStoreClosed, onTileDestructionStarts, onTileSelectionVerify, onTilesHaveSettled,
		onUpdateTileTimer, onVictory;
	/// <summary>
	/// Each bool event passes its flag straight from the raiser; for example, OnEnableTiles(false)
	/// hands false to every handler.
	/// </summary>
	public event Action<bool> onEnableTiles, onGooglePlayReady;
	/// <summary>
	/// The int events carry the raiser's value unchanged; nothing here clamps or checks it.
	/// </summary>
	public event Action<int> onFakeGoldUpdate, onGoldUpdated, onHeroDefend, onHeroTakeDamage, onScreenshotTaken, onSetDamageToEnemyText;
	public event Action<float> onRevive;
	/// <summary>
	/// String arguments are passed as given, and a null string reaches handlers as null.
	/// </summary>
	public event Action<string> onClearOverrideTiles, onItemPurchaseSuccess, onOverrideTileFades;
	public event Action<int, int> onHeroSetWeaponEffect;
	public event Action<string, int> onItemPurchaseFailed, onSetEffect;
	/// <summary>
	/// The int comes first and the enemy second, matching OnEnemyTakeDamage's argument order.
	/// </summary>
	public event Action<int, TELROZOCharacterEnemy> onEnemyTakeDamage;
	public event Action<TELROZOCharacterEnemy> onEnemyKilled;
	public event Action<TELROZOTile> onSpawnCollectable;
	public event Action<TILES> onTileCleared;
	public event Action<WEAPONS> onWeaponSold;
	public event Action<ACHIEVEMENTS.eID> onAchievementUnlocked;
	/// <summary>
	/// Both events carry the same element type, and raising one does not raise the other.
	/// </summary>
	public event Action<POWERUPS.eElement> onMultiplyPowerupDisabled, onMultiplyPowerupEnabled;
	public event Action<eTileActiveState> onRevertFromOverride;
	/// <summary>
	/// The scene value is handed on unchanged; this class loads no scene itself.
	/// </summary>
	public event Action<eTELROZOLevelNames> onSelectScene;

	/// <summary>
	/// Every raiser follows this pattern. The null check skips an event with no handlers, yet the
	/// call still reaches Instance and so creates the hub. If a handler throws, the handlers after
	/// it are skipped and the exception reaches the caller of OnX.
	/// </summary>
	public static void OnAdClosed() { if (null != Instance.onAdClosed) Instance.onAdClosed(); }
	public static void OnAdDidntPlay() { if (null != Instance.onAdDidntPlay) Instance.onAdDidntPlay(); }
	public static void OnAdDisplayed() { if (null != Instance.onAdDisplayed) Instance.onAdDisplayed(); }
	public static void OnAudioFadedIn() { if (null != Instance.onAudioFadedIn) Instance.onAudioFadedIn(); }
	public static void OnAudioFadedOut() { if (null != Instance.onAudioFadedOut) Instance.onAudioFadedOut(); }
	public static void OnBackEvent() { if (null != Instance.onBackEvent) Instance.onBackEvent(); }
	public static void OnChainReactionStart() { if (null != Instance.onChainReactionStart) Instance.onChainReactionStart(); }
	public static void OnCheckTriggers() { if (null != Instance.onCheckTriggers) Instance.onCheckTriggers(); }
	public static void OnDealDamageToEnemy() { if (null != Instance.onDealDamageToEnemy) Instance.onDealDamageToEnemy(); }
	public static void OnDialogueEnded() { if (null != Instance.onDialogueEnded) Instance.onDialogueEnded(); }
	public static void OnFlee() { if (null != Instance.onFlee) Instance.onFlee(); }
	public static void OnFleeComplete() { if (null != Instance.onFleeComplete) Instance.onFleeComplete(); }
	public static void OnGameStart() { if (null != Instance.onGameStart) Instance.onGameStart(); }
	public static void OnHeroAttackCompleted() { if (null != Instance.onHeroAttackCompleted) Instance.onHeroAttackCompleted(); }
	public static void OnHeroDied() { if (null != Instance.onHeroDied) Instance.onHeroDied(); }
	public static void OnHeroMeleeAttack() { if (null != Instance.onHeroMeleeAttack) Instance.onHeroMeleeAttack(); }
	public static void OnHeroMeleeAttackStarts() { if (null != Instance.onHeroMeleeAttackStarts) Instance.onHeroMeleeAttackStarts(); }
	public static void OnHeroReachesDestination() { if (null != Instance.onHeroReachesDestination) Instance.onHeroReachesDestination(); }
	public static void OnHeroReachesHome() { if (null != Instance.onHeroReachesHome) Instance.onHeroReachesHome(); }
	public static void OnHeroRunOn() { if (null != Instance.onHeroRunOn) Instance.onHeroRunOn(); }
	public static void OnHeroRunOnComplete() { if (null != Instance.onHeroRunOnComplete) Instance.onHeroRunOnComplete(); }
	public static void OnMysteryGiftClosed() { if (null != Instance.onMysteryGiftClosed) Instance.onMysteryGiftClosed(); }
	public static void OnNewInfection() { if (null != Instance.onNewInfection) Instance.onNewInfection(); }
	/// <summary>
	/// NukeBehavior raises this right after spawning the nuke effect on the missile's arrival.
	/// </summary>
	public static void OnNukeExploded() { if (null != Instance.onNukeExploded) Instance.onNukeExploded(); }
	/// <summary>
	/// TELROZOLevel.RemainingMoves raises this on every set, even when the value is unchanged.
	/// initLevelSettings writes remainingMoves directly and so does not raise it.
	/// </summary>
	public static void OnRemainingMovesChange() { if (null != Instance.onRemainingMovesChange) Instance.onRemainingMovesChange(); }
	public static void OnReshuffleBoard() { if (null != Instance.onReshuffleBoard) Instance.onReshuffleBoard(); }
	public static void OnReturnToGame() { if (null != Instance.onReturnToGame) Instance.onReturnToGame(); }
	public static void OnRunToWaveCommense() { if (null != Instance.onRunToWaveCommense) Instance.onRunToWaveCommense(); }
	public static void OnRunToWaveComplete() { if (null != Instance.onRunToWaveComplete) Instance.onRunToWaveComplete(); }
	public static void OnShowLevelUp() { if (null != Instance.onShowLevelUp) Instance.onShowLevelUp(); }
	public static void OnShowResults() { if (null != Instance.onShowResults) Instance.onShowResults(); }
	public static void OnStopMoving() { if (null != Instance.onStopMoving) Instance.onStopMoving(); }
	public static void OnStoreClosed() { if (null != Instance.onStoreClosed) Instance.onStoreClosed(); }
	public static void OnTileDestructionStarts() { if (null != Instance.onTileDestructionStarts) Instance.onTileDestructionStarts(); }
	public static void OnTileSelectionVerify() { if (null != Instance.onTileSelectionVerify) Instance.onTileSelectionVerify(); }
	public static void OnTilesHaveSettled() { if (null != Instance.onTilesHaveSettled) Instance.onTilesHaveSettled(); }
	public static void OnUpdateTileTimer() { if (null != Instance.onUpdateTileTimer) Instance.onUpdateTileTimer(); }
	public static void OnVictory() { if (null != Instance.onVictory) Instance.onVictory(); }
	public static void OnEnableTiles(bool active) { if (null != Instance.onEnableTiles) Instance.onEnableTiles(active); }
	public static void OnGooglePlayReady(bool ready) { if (null != Instance.onGooglePlayReady) Instance.onGooglePlayReady(ready); }
	public static void OnFakeGoldUpdate(int gold) { if (null != Instance.onFakeGoldUpdate) Instance.onFakeGoldUpdate(gold); }
	/// <summary>
	/// OnFakeGoldUpdate and OnGoldUpdated feed different events, so subscribing to one does not
	/// hear the other.
	/// </summary>
	public static void OnGoldUpdated(int gold) { if (null != Instance.onGoldUpdated) Instance.onGoldUpdated(gold); }
	public static void OnHeroDefend(int tile_count) { if (null != Instance.onHeroDefend) Instance.onHeroDefend(tile_count); }
	public static void OnHeroTakeDamage(int amount) { if (null != Instance.onHeroTakeDamage) Instance.onHeroTakeDamage(amount); }
	public static void OnScreenshotTaken(int screenshot_index) { if (null != Instance.onScreenshotTaken) Instance.onScreenshotTaken(screenshot_index); }
	public static void OnSetDamageToEnemyText(int damage) { if (null != Instance.onSetDamageToEnemyText) Instance.onSetDamageToEnemyText(damage); }
	/// <summary>
	/// Passes the float health unchanged; this method does no rounding.
	/// </summary>
	public static void OnRevive(float health) { if (null != Instance.onRevive) Instance.onRevive(health); }
	public static void OnClearOverrideTiles(string state) { if (null != Instance.onClearOverrideTiles) Instance.onClearOverrideTiles(state); }
	public static void OnItemPurchaseSuccess(string sku) { if (null != Instance.onItemPurchaseSuccess) Instance.onItemPurchaseSuccess(sku); }
	public static void OnOverrideTileFades(string state) { if (null != Instance.onOverrideTileFades) Instance.onOverrideTileFades(state); }
	/// <summary>
	/// The argument order is tile type then tile count; swapping them still compiles, since both
	/// are int.
	/// </summary>
	public static void OnHeroSetWeaponEffect(int tile_type, int tile_count) { if (null != Instance.onHeroSetWeaponEffect) Instance.onHeroSetWeaponEffect(tile_type, tile_count); }
	/// <summary>
	/// The response code is passed through as given; this hub does not interpret it.
	/// </summary>
	public static void OnItemPurchaseFailed(string sku, int response) { if (null != Instance.onItemPurchaseFailed) Instance.onItemPurchaseFailed(sku, response); }
	public static void OnSetEffect(string element, int boost) { if (null != Instance.onSetEffect) Instance.onSetEffect(element, boost); }
	public static void OnEnemyTakeDamage(int attack, TELROZOCharacterEnemy enemy) { if (null != Instance.onEnemyTakeDamage) Instance.onEnemyTakeDamage(attack, enemy); }
	public static void OnEnemyKilled(TELROZOCharacterEnemy enemy) { if (null != Instance.onEnemyKilled) Instance.onEnemyKilled(enemy); }
	public static void OnSpawnCollectable(TELROZOTile tile) { if (null != Instance.onSpawnCollectable) Instance.onSpawnCollectable(tile); }
	public static void OnTileCleared(TILES tile) { if (null != Instance.onTileCleared) Instance.onTileCleared(tile); }
	public static void OnWeaponSold(WEAPONS weapon) { if (null != Instance.onWeaponSold) Instance.onWeaponSold(weapon); }
	/// <summary>
	/// Only forwards the id; the hub neither records nor deduplicates unlocks, so raising it twice
	/// notifies twice.
	/// </summary>
	public static void OnAchievementUnlocked(ACHIEVEMENTS.eID id) { if (null != Instance.onAchievementUnlocked) Instance.onAchievementUnlocked(id); }
	public static void OnMultiplyPowerupDisabled(POWERUPS.eElement element) { if (null != Instance.onMultiplyPowerupDisabled) Instance.onMultiplyPowerupDisabled(element); }
	public static void OnMultiplyPowerupEnabled(POWERUPS.eElement element) { if (null != Instance.onMultiplyPowerupEnabled) Instance.onMultiplyPowerupEnabled(element); }
	public static void OnRevertFromOverride(eTileActiveState state) { if (null != Instance.onRevertFromOverride) Instance.onRevertFromOverride(state); }
	/// <summary>
	/// A new event also needs its own static raiser here, copying the null check.
	/// </summary>
	public static void OnSelectScene(eTELROZOLevelNames scene) { if (null != Instance.onSelectScene) Instance.onSelectScene(scene); }
}
