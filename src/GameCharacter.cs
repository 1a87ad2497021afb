/// <summary>
/// Base hit-point model: setting HitPoints also sets the maximum, and AddMaxHP raises both.
/// ReceiveDamage clamps HP between zero and the maximum. On a killing blow it records the damage
/// type, calls HasDied and then stores the time of death, and a dead character ignores further
/// damage.
/// </summary>
public class GameCharacter 
{
	private int m_iHP = 1;
	private int m_iMaxHP = 1;

	public CombatHandler.DamageType KillingBlowDamageType{get; private set;}
	public float TimeOfDeath{get; private set;}
	
	public int HitPoints
	{
		get{return m_iHP;}
		set{m_iHP = value; m_iMaxHP = value;}
	}
	public int MaxHitPoints
	{
		get{return m_iMaxHP;}
	}
	
	
	public void AddMaxHP( int dHP )
	{
		m_iMaxHP += dHP;
		m_iHP += dHP;
	}
	
	/// <summary>
	/// return true, when the character is dead.
	/// </summary>
	public bool IsDead()
	{
		return m_iHP <= 0;
	}
	
	public virtual void HasDied()
	{
	
	}
	public virtual void ReceiveDamage (int damage, CombatHandler.DamageType damageType)
	{
		if(IsDead()) return;
		
		m_iHP -= damage;
		
		if(m_iHP <= 0)
		{
			m_iHP = 0;
			
			KillingBlowDamageType = damageType;
			
			HasDied();
			TimeOfDeath = CoreGameplay.Instance.CustomTime.Logic.Time;
		}
		if(m_iHP >= m_iMaxHP)
		{
			m_iHP = m_iMaxHP;
		}
	}
}
