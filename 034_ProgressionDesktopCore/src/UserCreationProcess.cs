/*
 * Creates a local account and profile for each user block in a template that is marked for
 * migration. CreateUsersAndProfiles copies the template into a field, reports progress per user,
 * copies the group names into a new array and calls CreateUserAndProfile. The returned profile
 * paths are stored on that copy, which Save later writes out.
 */
using System;
using Tortaza;
using Users;
using Progression;
using Paths;
using System.Collections;

namespace ProgressionDesktopCore
{
	public enum ReturnValue
	{
		Success = 0,
		InvalidParameters = 1,
		InvalidPassword = 2,
		Disconnected = 3,
		UnknownError = -1
	}
	public class UserCreationProcess
	{
		private ProgressionDesktopLib.Template m_template;
		public UserCreationProcess()
		{
		}
		public ReturnValue CreateUsersAndProfiles(ProgressionDesktopLib.Template templateWithUsers)
		{
			Resources myResource = new Resources("ProgressionDesktopCore.MyResources", this.GetType().Assembly);
			//--Make local copy of template blocks for Save.
			m_template = new ProgressionDesktopLib.Template(templateWithUsers);
			ArrayList thisMemberList;
			// A user whose account could not be found or created gets a null path dictionary, and
			// Success is still returned.
			foreach (ProgressionDesktopLib.TemplateUserBlock templateUserBlock in m_template.Users.Children)
			{
				if (templateUserBlock.Migrate)
				{
					Progress.Instance.Step(String.Format(myResource.GetString("CreatingUser"), templateUserBlock.Name));
					thisMemberList = new System.Collections.ArrayList();
					foreach (CaseInsensitiveString membership in templateUserBlock.GroupMembership)
					{
						CaseInsensitiveString newMembership;
						string inString = (string) membership;
						newMembership = new CaseInsensitiveString(inString);
						thisMemberList.Add(newMembership);
					}
					templateUserBlock.SystemPathDictionary = CreateUserAndProfile(templateUserBlock.Name, templateUserBlock.Password, (CaseInsensitiveString[]) thisMemberList.ToArray(typeof(CaseInsensitiveString)));
				}
			}
			return ReturnValue.Success;
		}
		public SystemPathDictionary CreateUserAndProfile(CaseInsensitiveString fullyQualifiedUserName, string password, CaseInsensitiveString[] groupNamesToJoin)
		{
			Users.User newProgressionUser = null;
			// Any lookup failure other than a thread abort is swallowed and treated as a missing
			// user, so creation is tried next.
			try
			{
				newProgressionUser = new Users.User(fullyQualifiedUserName);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception) { }

			// An invalid SID means no existing account, so one is created.
			if (newProgressionUser == null || !newProgressionUser.IsValidSid)
			{
				newProgressionUser = Users.User.CreateUser(fullyQualifiedUserName, password);
			}

			if (newProgressionUser == null || !newProgressionUser.IsValidSid)
			{
				return null;
			}
			
			newProgressionUser.AddToGroups(groupNamesToJoin, true);
			// The password is also set on an existing account.
			newProgressionUser.Password = password;
			newProgressionUser.CreateProfile();

			// The flag passed is true only when the user is not the current user.
			return newProgressionUser.GetProfilePaths(!Users.User.IsCurrentUser(fullyQualifiedUserName));
		}
		public void Save(string pathForResults)
		{
			// The field is null until CreateUsersAndProfiles has run.
			if(m_template == null)
			{
				return;
			}
			m_template.Save(pathForResults);
		}
	}
}
