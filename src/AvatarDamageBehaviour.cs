/*
 * Turns a flushed block into a damage number. The base class returns the block index unchanged.
 * The normal variant, which Avatar installs, multiplies the avatar's base damage by block,
 * modifier and block-information multipliers, unless a modifier carries a fixed value.
 */
using UnityEngine;

public class AvatarDamageBehaviour
{
	public virtual int GetDamageFor(int currentBlock, BlockInformation blockInformation, BlockBehaviour source, CombatHandler.DamageModifier modifier)
	{
		return currentBlock;
	}
}

public class NormalAvatarDamageBehaviour : AvatarDamageBehaviour
{
	public override int GetDamageFor(int currentBlock, BlockInformation blockInformation, BlockBehaviour source, CombatHandler.DamageModifier modifier)
	{
		var data = CoreGameplay.Instance.AvatarDataProvider;

		float baseDamage = data.DamageValue;

		float blockMultiplier = 1;
		if(source != null)
		{
			blockMultiplier = source.DamageMultiplier;
		}
		else
		{
			// Without a source, the multiplier comes from a table indexed by block position and
			// clamped to the last entry. With three entries, index 5 uses the third.
			blockMultiplier = currentBlock >= data.BlockDamageMultiplier.Length ? 
				data.BlockDamageMultiplier[data.BlockDamageMultiplier.Length-1] : data.BlockDamageMultiplier[currentBlock];
		}

		float modifierMultiplier = 1;
		if(modifier != null)
		{
			modifierMultiplier = modifier.DamageMultiplier;

			// A positive fixed value overrides every multiplier, so 7.4 returns 7.
			if(modifier.DamageValue > 0 )
			{
				return Mathf.RoundToInt(modifier.DamageValue);
			}
		}

        float additionalBlockDismantlerMultipier = blockInformation == null ? 1 : blockInformation.AdditionalDamageMultiplier;
		// Example: base 10, block multiplier 2, modifier 0.5 and information multiplier 1 give 10.
		float totalDamage = baseDamage * blockMultiplier * modifierMultiplier * additionalBlockDismantlerMultipier;

		return Mathf.RoundToInt(totalDamage);
	}
}
