/*
 * Builds a list of service descriptors by walking every registration in every container of the
 * Unity configuration section. A registration is kept only when its type is an interface that
 * inherits IBaseController. An implementation of that interface is then resolved through the
 * service locator. That implementation's template controller is asked for the templates of the
 * service's group, and an entry is added only when at least one template comes back.
 * InterfaceFilter is the predicate handed to FindInterfaces, and it matches types by their string
 * form.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;
using CommerceServer.Foundation.RequestTemplates;
using Microsoft.Practices.Unity.Configuration;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides helper methods for working with the external services.
    /// </summary>
    public static class ExternalServices
    {
        /// <summary>
        /// Gets the external services registered in the Unity Configuration.
        /// </summary>
        /// <returns>A dictionary containing the list of services.</returns>
        public static List<ControllerInstance> GetServices()
        {
            UnityConfigurationSection section = UnityHelper.GetUnityConfigurationSection();
            List<ControllerInstance> serviceList = new List<ControllerInstance>();
            foreach (ContainerElement containerConfig in section.Containers)
            {
                foreach (RegisterElement registration in containerConfig.Registrations)
                {
                    Type registeredType = Type.GetType(registration.TypeName);
                    // Only registrations keyed by an interface are examined; registrations of
                    // concrete types are skipped.
                    if (registeredType.IsInterface)
                    {
                        // FindInterfaces on an interface type returns the interfaces it inherits,
                        // so a match means the registered interface derives from IBaseController;
                        // the criteria is the type's string name, so the match is by name rather
                        // than by type identity.
                        Object[] implementInterfaces = registeredType.FindInterfaces(InterfaceFilter, typeof(IBaseController).ToString());
                        if (implementInterfaces.Length > 0)
                        {
                            // The "as" cast yields null when the resolved object is not an
                            // IBaseController, and such registrations are skipped.
                            IBaseController service = PresentationServiceLocator.Current.GetImplementation(registeredType) as IBaseController;
                            if (service != null)
                            {
                                string serviceGroupId = service.GroupId;
                                ServiceAdapterResponse<ClientRequestTemplateCollection>  clientRequestTemplateCollectionMessage =   service.TemplateController.GetAvailableTemplates(serviceGroupId);

                                ClientRequestTemplateCollection clientRequestTemplateCollection = clientRequestTemplateCollectionMessage.Value;
                                    
                                // A null template collection or an empty one leaves the service
                                // out of the result, so only services exposing at least one
                                // template are listed.
                                if (clientRequestTemplateCollection != null && clientRequestTemplateCollection.Count > 0)
                                {
                                    ControllerInstance controllerInstance = new ControllerInstance();
                                    // The Id is the registered interface's full name, not the
                                    // implementation's.
                                    controllerInstance.Id = registeredType.FullName;
                                    controllerInstance.GroupId = serviceGroupId;
                                    controllerInstance.FriendlyName = service.DisplayName;
                                    controllerInstance.TypeReference = registeredType;
                                    controllerInstance.Methods = clientRequestTemplateCollection;
                                    serviceList.Add(controllerInstance);
                                }
                            }
                        }
                    }
                }
            }

            return serviceList;
        }

        /// <summary>
        /// Compares the string forms of the candidate interface and the criteria; Type.ToString
        /// gives the full name, so any interface with the same full name matches.
        /// </summary>
        private static bool InterfaceFilter(Type typeObj, Object criteriaObj)
        {
            if (typeObj.ToString() == criteriaObj.ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
