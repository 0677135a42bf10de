/// <summary>
/// Declares the seven enumerations used as kind tags across the game; StartScreen reads EButton
/// through BaseButton.ButtonType, and each member's value is its position in the list.
/// </summary>
public enum EObjType{NULL, SHOOT, ARMOR_SHOOT, ENEMY_SHOOT, SHIP, ENEMY, MISSILE, MISSILE_ENEMY, MISSILE_BOSS, MISSILE_FIGHTER, MISSILE_ARMOR, MINE, SPACESHIP, METEOR, ITEM, FIGHTER, BOSS, RIVAL, RIVAL_SHOOT, MISSIL_RIVAL, SHIELD, ARMOR}

public enum EItemType{NULL, SHOOT, MISSILE, MINE, DRONE, VITAL, SHIELD, FIGTHER, ARMOR, MISSILEARMOR}

public enum EShootType{SHOOT, SHOOT_ENEMY, SHOOT_ARMOR}

public enum ESceneGameItem{PLANET1, PLANET2, PLANET3, MOON, GALAXY, AURORA, PLANET4, ANYITEM} // Game Item Scene

/// <summary>
/// StartScreen.Update acts only on PLAY, CONTROLS and CONTROLS_BACK; a click on a button of any
/// other value does nothing there.
/// </summary>
public enum EButton {NULL, PLAY, RESTART, RESTART_PAUSE, PAUSE, RESUME, FACEBOOK, TWITTER, CONTROLS, CONTROLS_BACK, RATE, RATE_BACK, CREDITS, CREDITS_BACK, SHOOT, MOVE, USE_ITEM, FORWARD}

public enum EStage{NEW, CURRENT, COMPLETED}

public enum EEnemyType{NORMAL, TWOSHOOTS}
