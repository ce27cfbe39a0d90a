/// <summary>
/// Movement kinds that a level obstacle can be given, by name.
/// </summary>
public enum LevelObstacleMovementType
{
    Static,
    None,
    RandomForce,
    AngularVelocity,
    Move
}
