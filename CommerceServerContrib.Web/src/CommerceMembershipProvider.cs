using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using CommerceServer.Foundation;
using System.Web.Security;
using CommerceServer.Foundation.Definitions;
using System.Configuration;
using CommerceServerContrib.CrossTier.Diagnostics;
using System.Text.RegularExpressions;

namespace CommerceServerContrib.Web
{
    public class CommerceMembershipProvider : CommerceServer.Foundation.CommerceMembershipProvider
    {
        private const string CreateUserModelName = "UserProfile";
        private const string UserFirstName = "FirstName";
        private const string UserLastName = "LastName";
        private const string DefaultChannelKey = "Default_481EC306-4764-44ff-9D7C-BEE9FC88FA7F";
        private const string MembershipUserModelNameKey = "membershipUserModelName";
        private ConcurrentDictionary<string, CommerceMembershipSettings> channelSettingsLookup = new ConcurrentDictionary<string, CommerceMembershipSettings>();
        private object channelLookupLock = new object();
        #region public override MembershipUser GetUser method

        /// <summary>
        /// Adds CommerceMembershipAccountStatus comparisson.
        /// </summary>
        /// <param name="userName">The userName.</param>
        /// <param name="userIsOnline">The userIsOnline.</param>
        /// <returns>The user string</returns>
        public override MembershipUser GetUser(string userName, bool userIsOnline)
        {
            MembershipUser user = base.GetUser(userName, userIsOnline);

            // indicate locked status in IsApproved property
            if (user != null && user is CommerceMembershipUser)
            {
                CommerceMembershipUser commerceUser = user as CommerceMembershipUser;
                user.IsApproved = (commerceUser.AccountStatus == CommerceMembershipAccountStatus.Active);
            }

            return user;
        }
        #endregion

        #region public override string ResetPassword method

        /// <summary>
        /// Resets the password of a commerce user. A given answer must match the user's actual
        ///   answer if the user's password settings are configured to require it.
        /// </summary>
        /// <param name="userName">The user's name.</param>
        ///   answer must be provided if the user's settings are configured to require it.
        /// <param name="passwordAnswer">Answer to the user's password question. Only required
        /// if the user's password settings require it.</param>
        /// <param name="channelName">The name of the channel to reset the password for.</param>
        /// <returns>An automatically generated password.</returns>
        /// <remarks>
        /// The password will be reset to an automatically generated password instead of
        /// having it emailed to the user, and the password will not be reset if a valid
        /// user name is not provided.
        /// The password that is generated may not comply with the password strength regular
        /// expression defined in the provider configuration, and may have to be modified
        /// manually, e.g., by calling ChangePassword. This version of ResetPassword does not
        /// support notification.
        /// Although ResetPassword takes a passwordAnswer parameter, Commerce Server does not
        /// currently support password questions or answers. This parameter is included only
        /// for future support. The current version of ResetPassword can be used only if the
        /// user's password settings do not require a valid answer (RequiresQuestionAndAnswer
        /// is false).
        /// </remarks>
        public override string ResetPassword(
            string userName, string passwordAnswer, string channelName)
        {
            CommerceMembershipSettings settings =
                GetChannelMembershipSettings(channelName);

            // Check to ensure password reset is enabled
            if (!settings.EnablePasswordReset)
            {
                CLTrace.Error(
                    CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipSettingNotEnabled,
                    "EnablePasswordReset");
                throw new ConfigurationErrorsException(
                    string.Format(CultureInfo.InvariantCulture,
                    ClientFrameworkResources.MembershipProvider_MembershipSettingNotEnabled,
                    "EnablePasswordReset"));
            }

            // Check to ensure the user name is provided
            ParameterChecker.CheckForNullOrEmpty(userName, "userName");

            if (settings.RequiresQuestionAndAnswer)
            {
                if (string.IsNullOrEmpty(passwordAnswer))
                {
                    throw new ArgumentNullException("passwordAnswer");
                }

                // Check to see if the passwordAnswer matches with that supplied
                // by the user in the database
                if (!ValidateUserAnswer(userName, passwordAnswer, channelName))
                {
                    CLTrace.Error(
                        CLTraceSource.PresentationFoundationSource,
                        ClientFrameworkResources.MembershipProvider_MembershipUserCouldNotBeValidated);

                    throw new MembershipPasswordException(
                       ClientFrameworkResources.MembershipProvider_MembershipUserCouldNotBeValidated);
                }
            }

            string newPassword = GenerateAutoPassword();

            // Create the commerce update object
            var updateRequest = new CommerceUpdate<CommerceEntity>(
                settings.MembershipUserModelName);
            // Set the new autogenerated password
            updateRequest.Model.Properties["Password"] = newPassword;
            // Set the user name in the search criteria to narrow down
            // to the user
            updateRequest
                .SearchCriteria
                .Model
                .Properties[settings.LogonPropertyName] = userName;

            try
            {
                // Send the request to update
                ProcessRequest(GetRequestContext(channelName), updateRequest);
            }
            catch (FaultException<CommerceServer.Foundation.ItemDoesNotExistFault> ex)
            {
                CLTrace.Error(
                    CLTraceSource.PresentationFoundationSource,
                    ClientFrameworkResources.MembershipProvider_MembershipUserCouldNotBeValidated);

                CLEventLog.ClientFrameworkSource.WriteException(ex);

                throw new MembershipPasswordException(
                    ClientFrameworkResources.MembershipProvider_MembershipUserCouldNotBeValidated);
            }

            return newPassword;
        }
        #endregion

        #region protected override CommerceResponse ProcessRequest method

        /// <summary>
        /// Called before super implementation to allow overriding concreted classes an
        /// opportunity to adjust appartently valid requests before processing. Useful
        /// for minor modifications that are simpler than re-implementing whole method.
        /// </summary>
        /// <param name="requestContext">The request context for the created request.</param>
        /// <param name="requestBuilder">The request builder object.</param>
        /// <returns>The response for the request.</returns>
        protected override CommerceResponse ProcessRequest(
            CommerceRequestContext requestContext, CommerceBaseBuilder requestBuilder)
        {
            AdjustCreateUser(requestBuilder);
            return base.ProcessRequest(requestContext, requestBuilder);
        }
        #endregion

        #region protected virtual void AdjustCreateUser method

        /// <summary>
        /// Adjusts create user methods.
        /// </summary>
        /// <param name="requestBuilder">
        ///     The request builder.</param>
        protected virtual void AdjustCreateUser(CommerceBaseBuilder requestBuilder)
        {
            if (requestBuilder != null && requestBuilder is CommerceCreate<CommerceEntity>)
                {
                CommerceCreate<CommerceEntity> commerceCreate = (CommerceCreate<CommerceEntity>)requestBuilder;
                if (commerceCreate.Model.ModelName == CreateUserModelName)
                {
                    // Strangely, the default catalog model does not set these,
                    // but something downstream seems to REQUIRE them, so we
                    // exploit the choice of initializing via the constructor
                    // to avoid NULL references.  
                    commerceCreate.Model.Properties.Add(UserFirstName, UserFirstName);
                    commerceCreate.Model.Properties.Add(UserLastName, UserLastName);
                }
            }
        }
        #endregion

        #region protected virtual string GenerateAutoPassword method
        /// <summary>
        /// Generates a random password string for use with auto generated passwords.
        /// </summary>
        /// <returns>The generated password.</returns>
        protected virtual string GenerateAutoPassword()
        {
            if (this.MinRequiredPasswordLength <= 0 || this.MinRequiredPasswordLength > 50)
            {
                CLTrace.Error(CLTraceSource.PresentationFoundationSource,
                    ClientFrameworkResources.MembershipProvider_InvalidMinLength);
                throw new ArgumentException(ClientFrameworkResources.MembershipProvider_InvalidMinLength);
            }

            string newPassword = Membership.GeneratePassword(this.MinRequiredPasswordLength, this.MinRequiredNonAlphanumericCharacters);

            // Test new password against the password regex in config file
            var rx = new Regex(this.PasswordStrengthRegularExpression);

            // If regex doesn't match, make a simple password that'll match it
            if (!rx.IsMatch(newPassword))
            {
                var digit = NextSecureInt(0, 10).ToString(
                    CultureInfo.InvariantCulture);
                var upper = char.ConvertFromUtf32(
                    NextSecureInt('A', 'Z' + 1));
                var lower = char.ConvertFromUtf32(
                    NextSecureInt('a', 'z' + 1));
                newPassword += (digit + upper + lower);
            }

            return newPassword;
        }

        /// <summary>
        /// Returns a cryptographically random number in the given range.
        /// </summary>
        /// <param name="minValue">The inclusive lower bound.</param>
        /// <param name="maxValue">The exclusive upper bound.</param>
        /// <returns>The random number.</returns>
        private static int NextSecureInt(int minValue, int maxValue)
        {
            var buffer = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }

            uint value = BitConverter.ToUInt32(buffer, 0);
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }
        #endregion

        #region private CommerceMembershipSettings GetChannelMembershipSettings method

        /// <summary>
        /// Gets the membership settings from the local lookup if they exist.  If they
        /// do not exist they are retrived and stored in the local loookup.
        /// </summary>
        /// <param name="channelName">Name of the channel.</param>
        /// <returns>
        /// The membership settings.
        /// </returns>
        private CommerceMembershipSettings GetChannelMembershipSettings(string channelName)
        {
            // Prepare the channel name if it is empty/null
            string lookupKey = channelName;
            if (string.IsNullOrEmpty(lookupKey))
            {
                lookupKey = DefaultChannelKey;
            }

            CommerceMembershipSettings settings;
            if (!channelSettingsLookup.ContainsKey(lookupKey))
            {
                lock (channelLookupLock)
                {
                    if (!channelSettingsLookup.ContainsKey(lookupKey))
                    {
                        // Query membership settings for current channel
                        CommerceEntity channelMembershipSettings = 
                            QueryMembershipSettings(channelName);

                        string modelName =
                            channelMembershipSettings.Properties[MembershipUserModelNameKey] as string;
                        if (string.IsNullOrEmpty(modelName))
                        {
                            CLTrace.Error(
                                CLTraceSource.PresentationFoundationSource,
                                ClientFrameworkResources.MembershipProvider_MembershipSettingsMissingRequiredProperty,
                                MembershipUserModelNameKey);
                            throw new ConfigurationErrorsException(
                                string.Format(CultureInfo.InvariantCulture,
                                ClientFrameworkResources.MembershipProvider_MembershipSettingsMissingRequiredProperty,
                                MembershipUserModelNameKey));
                        }

                        // Query the user entity definition for the membership settings
                        CommerceEntityDefinition userEntityDefinition =
                            QueryUserEntityDefinition(channelName, modelName);

                        // Encapsulate the settings and store them for later
                        settings = new CommerceMembershipSettings(
                            this.Name, userEntityDefinition, channelMembershipSettings);
                        channelSettingsLookup.TryAdd(lookupKey, settings);
                    }
                    else
                    {
                        settings = channelSettingsLookup[lookupKey];
                    }
                }
            }
            else
            {
                settings = channelSettingsLookup[lookupKey];
            }
            return settings;
        }
        #endregion

        #region private CommerceEntity QueryMembershipSettings method

        /// <summary>
        /// Gets the membership settings of the given channel.
        /// </summary>
        /// <param name="channel"> The channel query related to the request.</param>
        /// <returns> The membership settings of the channel.</returns>
        private CommerceEntity QueryMembershipSettings(string channel)
        {
            var channelQuery = new CommerceQuery<CommerceEntity, CommerceModelSearch<CommerceEntity>>("Channel");
            channelQuery.SearchCriteria.Model.Properties.Add("Id", channel);

            var membershipSettingsRelationshipList =
                new CommerceQueryRelatedItem<CommerceEntity>(
                "MembershipSettings", "MembershipSettings");
            channelQuery.RelatedOperations.Add(membershipSettingsRelationshipList);

            // query the channel
            CommerceResponse channelQueryResponse =
                ProcessRequest(GetRequestContext(channel), channelQuery);
            var channelQueryOperationResponse =
                channelQueryResponse.OperationResponses[0] as CommerceQueryOperationResponse;
            CommerceRelationshipList relationshipList;

            if (channelQueryOperationResponse.CommerceEntities == null
                || channelQueryOperationResponse.CommerceEntities.Count < 1)
            {
                CLTrace.Error(
                    CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidSettingsQueryResponse);
                throw new InvalidOperationException(
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidSettingsQueryResponse);
            }

            relationshipList =
                channelQueryOperationResponse.CommerceEntities[0]
                    .Properties["MembershipSettings"]
                        as CommerceRelationshipList;

            if (relationshipList == null
                || relationshipList.Count < 1
                || relationshipList[0].Target == null)
            {
                CLTrace.Error(
                    CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidSettingsQueryResponse);
                throw new InvalidOperationException(
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidSettingsQueryResponse);
            }

            return relationshipList[0].Target;
        }
        #endregion

        #region private CommerceEntityDefinition QueryUserEntityDefinition method

        /// <summary>
        /// Uses the given model name to query the catalog entity definition
        ///   to get the membership settings.
        /// </summary>
        /// <param name="channelName">Name of the channel.</param>
        /// <param name="modelName">The name of the model.</param>
        /// <returns>The catalog entity definition.</returns>
        /// <remarks>
        /// Currently this method simply uses the request context on its way out to the
        ///   service. If it turns out that query must be done using a special context of
        ///   some kind then this method can be changed to use a prepared request context
        ///   instead.
        /// </remarks>
        private CommerceEntityDefinition QueryUserEntityDefinition(
            string channelName, string modelName)
        {
            CommerceRequestContext requestContext = GetRequestContext(channelName);

            var query = new CommerceQuery<CommerceEntityDefinition,
                CommerceModelSearch<CommerceEntity>> ();
            query.SearchCriteria.Model.ModelName = modelName;
            var propertyDefinitionRelationship =
                new CommerceQueryRelatedItem<PropertyDefinition>("PropertyDefinitions");
            query.RelatedOperations.Add(propertyDefinitionRelationship);
            var constraintsRelationship = 
                new CommerceQueryRelatedItem<ConstraintBase>("Constraints");
            propertyDefinitionRelationship
                    .RelatedOperations.Add(constraintsRelationship);

            CommerceResponse response = ProcessRequest(requestContext, query);

            if (response.OperationResponses.Count < 1)
            {
                CLTrace.Error(CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
                throw new InvalidOperationException(ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
            }

            var queryResponse = response.OperationResponses[0] as CommerceQueryOperationResponse;
            if (queryResponse.CommerceEntities.Count < 1)
            {
                CLTrace.Error(CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
                throw new InvalidOperationException(ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
            }

            var definition = queryResponse.CommerceEntities[0] as CommerceEntityDefinition;
            if (definition == null)
            {
                CLTrace.Error(CLTraceSource.PresentationFoundationSource, 
                    ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
                throw new InvalidOperationException(ClientFrameworkResources.MembershipProvider_MembershipInvalidEntityDefinitionResponse);
            }

            return definition;
        }
        #endregion

        #region private CommerceRequestContext GetRequestContext method

        /// <summary>
        /// Encapsulates mollification of the request context, setting channel, etc.
        /// </summary>
        /// <param name="channel">
        /// This is the channel object. the channel object can be null.
        /// </param>
        /// <returns>
        /// The request context for the created request.
        /// </returns>
        private new CommerceRequestContext GetRequestContext(string channel)
        {
            CommerceRequestContext requestContext = base.GetRequestContext();
            requestContext.Channel = channel;
            return requestContext;
        }
        #endregion
    }
}
