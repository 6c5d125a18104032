// The kinds of bullet: Normal (unset) is an ordinary bullet, Electric starts a chain, Fire burns.
public enum BulletType { Normal, Electric, Fire }
