/*
 * Key for the CallNode Children tables, pairing a thread value with a method id. GetHashCode uses
 * MethodId alone while Equals compares both fields, so one method on several threads shares a hash
 * bucket yet stays a distinct key.
 */
using App.Filters;
using CallTreeModel;

namespace Keys
{
   public struct MethodKey
{
	public uint ProfileData;//thread id
	public uint MethodId;
	public MethodKey (uint b, uint c)
	{
		ProfileData = b;
		MethodId = c;
    }


    public override int GetHashCode()
    {
        return ((int)this.MethodId);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
		{
            return false;
        }

        MethodKey divIdentifierObj = (MethodKey)obj;

        return ((this.ProfileData == divIdentifierObj.ProfileData) &&
            (this.MethodId == divIdentifierObj.MethodId)
            );
    }
}
}
