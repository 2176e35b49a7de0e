/// <summary>
/// Taunt directions, played by Hero_AnimationController.PlayTaunt.
/// </summary>
public enum e_Taunt { Up, Down, Left, Right }
