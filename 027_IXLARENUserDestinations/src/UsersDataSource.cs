/*
 * Returns collections built from loosely typed arguments: GetUsers copies a users block's children
 * into a new list, and GetDestinationCandidates returns its argument as is.
 */
using System;
using System.Collections;
using ProgressionDesktopLib;

namespace IXLAREN.UserDestinations
{
	public class UsersDataSource
	{
    public ICollection GetUsers(Object templateUsersBlock)
    {
      // A null argument yields an empty list; any other type throws InvalidCastException.
      TemplateUsersBlock ub = (TemplateUsersBlock)templateUsersBlock;
      ArrayList u = new ArrayList();

      if (null != ub)
      {
        foreach(TemplateUserBlock tub in ub.Children)
        {
          u.Add(tub);
        }
      }
      return u;
    }

    public ICollection GetDestinationCandidates(Object destinationUserArray)
    {
      // The same instance is returned, not a copy.
      ArrayList destUsers = (ArrayList)destinationUserArray;

      return destUsers;
    }
	}
}
