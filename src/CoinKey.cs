/*
 * Declares an empty serializable class with no fields; the menu scene gets an empty array of it.
 */
using System;

[Serializable]
public class CoinKey
{
}
