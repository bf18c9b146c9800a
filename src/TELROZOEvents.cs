using System;
using UnityEngine;
using DBTypes;

// The game's event hub: scripts subscribe to the events onX of Instance, and the static OnX(...) raise them.
// It creates itself on first use and lives across scenes.
public class TELROZOEvents : MonoBehaviour
{
	private static TELROZOEvents _instance;
	public static TELROZOEvents Instance
	{
		get
		{
			if (null == _instance)
			{
				GameObject go = new GameObject("TELROZOEvents");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TELROZOEvents>();
			}
			return _instance;
		}
	}

	public event Action onAdClosed, onAdDidntPlay, onAdDisplayed, onAudioFadedIn, onAudioFadedOut, onBackEvent,
		onChainReactionStart, onCheckTriggers, onDealDamageToEnemy, onDialogueEnded, onFlee, onFleeComplete, onGameStart,
		onHeroAttackCompleted, onHeroDied, onHeroMeleeAttack, onHeroMeleeAttackStarts, onHeroReachesDestination,
		onHeroReachesHome, onHeroRunOn, onHeroRunOnComplete, onMysteryGiftClosed, onNewInfection, onNukeExploded,
		onRemainingMovesChange, onReshuffleBoard, onReturnToGame, onRunToWaveCommense, onRunToWaveComplete, onShowLevelUp,
		onShowResults, onStopMoving, onStoreClosed, onTileDestructionStarts, onTileSelectionVerify, onTilesHaveSettled,
		onUpdateTileTimer, onVictory;
	public event Action<bool> onEnableTiles, onGooglePlayReady;
	public event Action<int> onFakeGoldUpdate, onGoldUpdated, onHeroDefend, onHeroTakeDamage, onScreenshotTaken, onSetDamageToEnemyText;
	public event Action<float> onRevive;
	public event Action<string> onClearOverrideTiles, onItemPurchaseSuccess, onOverrideTileFades;
	public event Action<int, int> onHeroSetWeaponEffect;
	public event Action<string, int> onItemPurchaseFailed, onSetEffect;
	public event Action<int, TELROZOCharacterEnemy> onEnemyTakeDamage;
	public event Action<TELROZOCharacterEnemy> onEnemyKilled;
	public event Action<TELROZOTile> onSpawnCollectable;
	public event Action<TILES> onTileCleared;
	public event Action<WEAPONS> onWeaponSold;
	public event Action<ACHIEVEMENTS.eID> onAchievementUnlocked;
	public event Action<POWERUPS.eElement> onMultiplyPowerupDisabled, onMultiplyPowerupEnabled;
	public event Action<eTileActiveState> onRevertFromOverride;
	public event Action<eTELROZOLevelNames> onSelectScene;

	public static void OnAdClosed() { Instance.onAdClosed?.Invoke(); }
	public static void OnAdDidntPlay() { Instance.onAdDidntPlay?.Invoke(); }
	public static void OnAdDisplayed() { Instance.onAdDisplayed?.Invoke(); }
	public static void OnAudioFadedIn() { Instance.onAudioFadedIn?.Invoke(); }
	public static void OnAudioFadedOut() { Instance.onAudioFadedOut?.Invoke(); }
	public static void OnBackEvent() { Instance.onBackEvent?.Invoke(); }
	public static void OnChainReactionStart() { Instance.onChainReactionStart?.Invoke(); }
	public static void OnCheckTriggers() { Instance.onCheckTriggers?.Invoke(); }
	public static void OnDealDamageToEnemy() { Instance.onDealDamageToEnemy?.Invoke(); }
	public static void OnDialogueEnded() { Instance.onDialogueEnded?.Invoke(); }
	public static void OnFlee() { Instance.onFlee?.Invoke(); }
	public static void OnFleeComplete() { Instance.onFleeComplete?.Invoke(); }
	public static void OnGameStart() { Instance.onGameStart?.Invoke(); }
	public static void OnHeroAttackCompleted() { Instance.onHeroAttackCompleted?.Invoke(); }
	public static void OnHeroDied() { Instance.onHeroDied?.Invoke(); }
	public static void OnHeroMeleeAttack() { Instance.onHeroMeleeAttack?.Invoke(); }
	public static void OnHeroMeleeAttackStarts() { Instance.onHeroMeleeAttackStarts?.Invoke(); }
	public static void OnHeroReachesDestination() { Instance.onHeroReachesDestination?.Invoke(); }
	public static void OnHeroReachesHome() { Instance.onHeroReachesHome?.Invoke(); }
	public static void OnHeroRunOn() { Instance.onHeroRunOn?.Invoke(); }
	public static void OnHeroRunOnComplete() { Instance.onHeroRunOnComplete?.Invoke(); }
	public static void OnMysteryGiftClosed() { Instance.onMysteryGiftClosed?.Invoke(); }
	public static void OnNewInfection() { Instance.onNewInfection?.Invoke(); }
	public static void OnNukeExploded() { Instance.onNukeExploded?.Invoke(); }
	public static void OnRemainingMovesChange() { Instance.onRemainingMovesChange?.Invoke(); }
	public static void OnReshuffleBoard() { Instance.onReshuffleBoard?.Invoke(); }
	public static void OnReturnToGame() { Instance.onReturnToGame?.Invoke(); }
	public static void OnRunToWaveCommense() { Instance.onRunToWaveCommense?.Invoke(); }
	public static void OnRunToWaveComplete() { Instance.onRunToWaveComplete?.Invoke(); }
	public static void OnShowLevelUp() { Instance.onShowLevelUp?.Invoke(); }
	public static void OnShowResults() { Instance.onShowResults?.Invoke(); }
	public static void OnStopMoving() { Instance.onStopMoving?.Invoke(); }
	public static void OnStoreClosed() { Instance.onStoreClosed?.Invoke(); }
	public static void OnTileDestructionStarts() { Instance.onTileDestructionStarts?.Invoke(); }
	public static void OnTileSelectionVerify() { Instance.onTileSelectionVerify?.Invoke(); }
	public static void OnTilesHaveSettled() { Instance.onTilesHaveSettled?.Invoke(); }
	public static void OnUpdateTileTimer() { Instance.onUpdateTileTimer?.Invoke(); }
	public static void OnVictory() { Instance.onVictory?.Invoke(); }
	public static void OnEnableTiles(bool active) { Instance.onEnableTiles?.Invoke(active); }
	public static void OnGooglePlayReady(bool ready) { Instance.onGooglePlayReady?.Invoke(ready); }
	public static void OnFakeGoldUpdate(int gold) { Instance.onFakeGoldUpdate?.Invoke(gold); }
	public static void OnGoldUpdated(int gold) { Instance.onGoldUpdated?.Invoke(gold); }
	public static void OnHeroDefend(int tile_count) { Instance.onHeroDefend?.Invoke(tile_count); }
	public static void OnHeroTakeDamage(int amount) { Instance.onHeroTakeDamage?.Invoke(amount); }
	public static void OnScreenshotTaken(int screenshot_index) { Instance.onScreenshotTaken?.Invoke(screenshot_index); }
	public static void OnSetDamageToEnemyText(int damage) { Instance.onSetDamageToEnemyText?.Invoke(damage); }
	public static void OnRevive(float health) { Instance.onRevive?.Invoke(health); }
	public static void OnClearOverrideTiles(string state) { Instance.onClearOverrideTiles?.Invoke(state); }
	public static void OnItemPurchaseSuccess(string sku) { Instance.onItemPurchaseSuccess?.Invoke(sku); }
	public static void OnOverrideTileFades(string state) { Instance.onOverrideTileFades?.Invoke(state); }
	public static void OnHeroSetWeaponEffect(int tile_type, int tile_count) { Instance.onHeroSetWeaponEffect?.Invoke(tile_type, tile_count); }
	public static void OnItemPurchaseFailed(string sku, int response) { Instance.onItemPurchaseFailed?.Invoke(sku, response); }
	public static void OnSetEffect(string element, int boost) { Instance.onSetEffect?.Invoke(element, boost); }
	public static void OnEnemyTakeDamage(int attack, TELROZOCharacterEnemy enemy) { Instance.onEnemyTakeDamage?.Invoke(attack, enemy); }
	public static void OnEnemyKilled(TELROZOCharacterEnemy enemy) { Instance.onEnemyKilled?.Invoke(enemy); }
	public static void OnSpawnCollectable(TELROZOTile tile) { Instance.onSpawnCollectable?.Invoke(tile); }
	public static void OnTileCleared(TILES tile) { Instance.onTileCleared?.Invoke(tile); }
	public static void OnWeaponSold(WEAPONS weapon) { Instance.onWeaponSold?.Invoke(weapon); }
	public static void OnAchievementUnlocked(ACHIEVEMENTS.eID id) { Instance.onAchievementUnlocked?.Invoke(id); }
	public static void OnMultiplyPowerupDisabled(POWERUPS.eElement element) { Instance.onMultiplyPowerupDisabled?.Invoke(element); }
	public static void OnMultiplyPowerupEnabled(POWERUPS.eElement element) { Instance.onMultiplyPowerupEnabled?.Invoke(element); }
	public static void OnRevertFromOverride(eTileActiveState state) { Instance.onRevertFromOverride?.Invoke(state); }
	public static void OnSelectScene(eTELROZOLevelNames scene) { Instance.onSelectScene?.Invoke(scene); }
}
