public enum BulletMoveType
{
    Bullet,
    Rocket
}
