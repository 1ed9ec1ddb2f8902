// Stand-in for Commerce Server Foundation's membership provider: an ASP.NET MembershipProvider over Commerce
// profiles. Every operation goes through the virtual ProcessRequest, which hands the builder to
// OperationService. The membership settings of a channel come from its MembershipSettings relationship (the
// profile model name, its logon property, EnablePasswordReset, RequiresQuestionAndAnswer); a profile keeps
// Id (a "B"-formatted Guid, the ProviderUserKey), the logon property, Email, Password, PasswordQuestion,
// PasswordAnswer, AccountStatus and DateCreated. Provider attributes read: applicationName,
// minRequiredPasswordLength, minRequiredNonalphanumericCharacters, passwordStrengthRegularExpression.
namespace CommerceServer.Foundation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web.Security;
    using CommerceServer.Foundation.Definitions;

    public enum CommerceMembershipAccountStatus
    {
        Active,
        Inactive,
        RequiresApproval,
    }

    public class CommerceMembershipSettings
    {
        public CommerceMembershipSettings(string providerName, CommerceEntityDefinition userEntityDefinition, CommerceEntity settings)
        {
            ProviderName = providerName;
            UserEntityDefinition = userEntityDefinition;
            MembershipUserModelName = settings.Properties["membershipUserModelName"] as string;
            LogonPropertyName = settings.Properties["LogonPropertyName"] as string ?? "Email";
            EnablePasswordReset = Convert.ToBoolean(settings.Properties["EnablePasswordReset"], CultureInfo.InvariantCulture);
            RequiresQuestionAndAnswer = Convert.ToBoolean(settings.Properties["RequiresQuestionAndAnswer"], CultureInfo.InvariantCulture);
        }

        public string ProviderName { get; private set; }

        public CommerceEntityDefinition UserEntityDefinition { get; private set; }

        public string MembershipUserModelName { get; private set; }

        public string LogonPropertyName { get; private set; }

        public bool EnablePasswordReset { get; private set; }

        public bool RequiresQuestionAndAnswer { get; private set; }
    }

    public class CommerceMembershipUser : MembershipUser
    {
        /// <summary>
        /// The base constructor gets the creation date as the last login, activity and
        /// password-change dates and never a lockout, unlike the Commerce Server provider, which
        /// reads these values from the profile.
        /// </summary>
        public CommerceMembershipUser(string providerName, string name, Guid providerUserKey, string email, string passwordQuestion, CommerceMembershipAccountStatus accountStatus, DateTime creationDate)
            : base(providerName, name, providerUserKey, email, passwordQuestion, null, accountStatus == CommerceMembershipAccountStatus.Active, false, creationDate, creationDate, creationDate, creationDate, DateTime.MinValue)
        {
            AccountStatus = accountStatus;
        }

        public CommerceMembershipAccountStatus AccountStatus { get; private set; }
    }

    public class CommerceMembershipProvider : MembershipProvider
    {
        private readonly Dictionary<string, CommerceMembershipSettings> _settings = new Dictionary<string, CommerceMembershipSettings>();
        private string _applicationName;
        private int _minRequiredPasswordLength;
        private int _minRequiredNonAlphanumericCharacters;
        private string _passwordStrengthRegularExpression;

        public override string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        public override bool EnablePasswordReset
        {
            get { return GetSettings(null).EnablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            get { return false; }
        }

        public override int MaxInvalidPasswordAttempts
        {
            get { return int.MaxValue; }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return _minRequiredNonAlphanumericCharacters; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return _minRequiredPasswordLength; }
        }

        public override int PasswordAttemptWindow
        {
            get { return 0; }
        }

        public override MembershipPasswordFormat PasswordFormat
        {
            get { return MembershipPasswordFormat.Clear; }
        }

        public override string PasswordStrengthRegularExpression
        {
            get { return _passwordStrengthRegularExpression; }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get { return GetSettings(null).RequiresQuestionAndAnswer; }
        }

        public override bool RequiresUniqueEmail
        {
            get { return true; }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            _applicationName = config["applicationName"] ?? "/";
            _minRequiredPasswordLength = Convert.ToInt32(config["minRequiredPasswordLength"] ?? "7", CultureInfo.InvariantCulture);
            _minRequiredNonAlphanumericCharacters = Convert.ToInt32(config["minRequiredNonalphanumericCharacters"] ?? "1", CultureInfo.InvariantCulture);
            _passwordStrengthRegularExpression = config["passwordStrengthRegularExpression"] ?? string.Empty;
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            CommerceMembershipSettings settings = GetSettings(null);
            if (string.IsNullOrEmpty(password) || password.Length < MinRequiredPasswordLength
                || password.Count(c => !char.IsLetterOrDigit(c)) < MinRequiredNonAlphanumericCharacters
                || !Regex.IsMatch(password, PasswordStrengthRegularExpression))
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }

            if (string.IsNullOrEmpty(username) || FindProfile(settings, username) != null)
            {
                status = string.IsNullOrEmpty(username) ? MembershipCreateStatus.InvalidUserName : MembershipCreateStatus.DuplicateUserName;
                return null;
            }

            if (providerUserKey != null && !(providerUserKey is Guid))
            {
                status = MembershipCreateStatus.InvalidProviderUserKey;
                return null;
            }

            var create = new CommerceCreate<CommerceEntity>(settings.MembershipUserModelName);
            create.Model.Id = ((Guid)(providerUserKey ?? Guid.NewGuid())).ToString("B");
            create.Model.Properties["Email"] = email;
            create.Model.Properties[settings.LogonPropertyName] = username;
            create.Model.Properties["Password"] = password;
            create.Model.Properties["PasswordQuestion"] = passwordQuestion;
            create.Model.Properties["PasswordAnswer"] = passwordAnswer;
            create.Model.Properties["AccountStatus"] = (isApproved ? CommerceMembershipAccountStatus.Active : CommerceMembershipAccountStatus.RequiresApproval).ToString();
            create.Model.Properties["DateCreated"] = DateTime.Now;
            ProcessRequest(GetRequestContext(), create);
            status = MembershipCreateStatus.Success;
            return GetUser(username, false);
        }

        public override bool ValidateUser(string username, string password)
        {
            CommerceEntity profile = FindProfile(GetSettings(null), username);
            return profile != null && ToUser(profile).IsApproved && string.Equals(profile.Properties["Password"] as string, password, StringComparison.Ordinal);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return ToUser(FindProfile(GetSettings(null), username));
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // Looking a user up by provider key throws in this stub, while the Commerce Server
            // provider finds the profile by its Id.
            throw new NotSupportedException();
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            // Throws in this stub, while the Commerce Server provider checks the old password and
            // writes the new one to the profile.
            throw new NotSupportedException();
        }

        public override string ResetPassword(string username, string answer)
        {
            return ResetPassword(username, answer, null);
        }

        /// <summary>Resets the password of a user of the given channel (the derived provider does the work).</summary>
        public virtual string ResetPassword(string userName, string passwordAnswer, string channelName)
        {
            throw new NotSupportedException();
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotSupportedException();
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new NotSupportedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new NotSupportedException();
        }

        public override bool UnlockUser(string userName)
        {
            throw new NotSupportedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            // Throws in this stub, while the Commerce Server provider writes the user's changed
            // values back to the profile.
            throw new NotSupportedException();
        }

        protected CommerceRequestContext GetRequestContext()
        {
            return new CommerceRequestContext();
        }

        protected virtual CommerceResponse ProcessRequest(CommerceRequestContext requestContext, CommerceBaseBuilder requestBuilder)
        {
            return OperationService.Current.ProcessRequest(requestContext, requestBuilder);
        }

        /// <summary>Whether the answer matches the one kept in the user's profile.</summary>
        protected virtual bool ValidateUserAnswer(string userName, string passwordAnswer, string channelName)
        {
            CommerceEntity profile = FindProfile(GetSettings(channelName), userName);
            return profile != null && string.Equals(profile.Properties["PasswordAnswer"] as string, passwordAnswer, StringComparison.OrdinalIgnoreCase);
        }

        private CommerceEntity FindProfile(CommerceMembershipSettings settings, string userName)
        {
            var query = new CommerceQuery<CommerceEntity, CommerceModelSearch<CommerceEntity>>(settings.MembershipUserModelName);
            query.SearchCriteria.Model.Properties[settings.LogonPropertyName] = userName ?? string.Empty;
            var response = (CommerceQueryOperationResponse)ProcessRequest(GetRequestContext(), query).OperationResponses[0];
            return response.CommerceEntities.FirstOrDefault();
        }

        private MembershipUser ToUser(CommerceEntity profile)
        {
            if (profile == null)
            {
                return null;
            }

            CommerceMembershipSettings settings = GetSettings(null);
            return new CommerceMembershipUser(
                Name,
                profile.Properties[settings.LogonPropertyName] as string,
                new Guid(profile.Id),
                profile.Properties["Email"] as string,
                profile.Properties["PasswordQuestion"] as string,
                (CommerceMembershipAccountStatus)Enum.Parse(typeof(CommerceMembershipAccountStatus), profile.Properties["AccountStatus"] as string ?? "Active"),
                profile.Properties["DateCreated"] as DateTime? ?? DateTime.Now);
        }

        /// <summary>The channel's membership settings (null = default channel), queried once per channel.</summary>
        private CommerceMembershipSettings GetSettings(string channel)
        {
            lock (_settings)
            {
                CommerceMembershipSettings settings;
                if (!_settings.TryGetValue(channel ?? string.Empty, out settings))
                {
                    var channelQuery = new CommerceQuery<CommerceEntity, CommerceModelSearch<CommerceEntity>>("Channel");
                    channelQuery.SearchCriteria.Model.Properties["Id"] = channel;
                    channelQuery.RelatedOperations.Add(new CommerceQueryRelatedItem<CommerceEntity>("MembershipSettings", "MembershipSettings"));
                    var channels = (CommerceQueryOperationResponse)ProcessRequest(GetRequestContext(), channelQuery).OperationResponses[0];
                    CommerceEntity settingsEntity = ((CommerceRelationshipList)channels.CommerceEntities[0].Properties["MembershipSettings"])[0].Target;

                    var definitionQuery = new CommerceQuery<CommerceEntityDefinition, CommerceModelSearch<CommerceEntity>>();
                    definitionQuery.SearchCriteria.Model.ModelName = settingsEntity.Properties["membershipUserModelName"] as string;
                    var definitions = (CommerceQueryOperationResponse)ProcessRequest(GetRequestContext(), definitionQuery).OperationResponses[0];

                    _settings[channel ?? string.Empty] = settings = new CommerceMembershipSettings(Name, (CommerceEntityDefinition)definitions.CommerceEntities.FirstOrDefault(), settingsEntity);
                }

                return settings;
            }
        }
    }
}
