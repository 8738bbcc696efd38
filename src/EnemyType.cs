/// <summary>
/// 敵の種類. The values match GameScene's ENEMY_TYPE_* FSM variables.
/// </summary>
public enum EnemyType
{
	Jk = 0,
	Drunk = 1,
	Cat = 2,
}
