/*
 * Holds a player level as a plain public field.
 */
using Electrotank.Electroserver5.Api;

public class ClientProfile
{
    public int Level;
}
