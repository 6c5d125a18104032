// The timed statuses an enemy can carry.
public enum EffectType { Freeze, Burn }
