/// <summary>
/// Turn owner, hand layout, and messageBoxScript's one-button or two-button layout.
/// </summary>
public enum TURN { PLAYER_1, PLAYER_2 }

public enum HAND_MODE { Right, Left }

public enum MESSAGE_TYPE { OK, CANCEL_YES }
