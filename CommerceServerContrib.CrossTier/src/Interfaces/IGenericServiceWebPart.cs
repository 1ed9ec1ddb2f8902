namespace CommerceServerContrib.CrossTier.Interfaces
{
    /// <summary> Settings for generic commerce server request template service calls through commerce live service. </summary>
    public interface IGenericServiceWebPart 
    {
        /// <summary> The name of the controller to call (key of element in commerceLiveService controllers element). </summary>
        string ControllerId { get; set; }

        /// <summary> The template id to call on the controller (<see cref="ControllerId"/>). </summary>
        string RequestTemplateId { get; set; }

        /// <summary> Optional controller id used for validation. </summary>
        string ValidationControllerId { get; set; }

        /// <summary> Optional request template id used as validator. </summary>
        string ValidationRequestTemplateId { get; set; }

        /// <summary> The parameter settings of the web part. </summary>
        string ParameterSettings { get; set; }

        /// <summary> The sort parameter settings of the web part. </summary>
        string SortParameterSettings { get; set; }

        /// <summary> Set to true if the <see cref="ParameterSettings"/> should not be designtime configurable. </summary>
        bool IgnoreDesignTimeParameterConfiguration { get; set; }

        /// <summary> Gets or sets the AuthorizationRoleName property so the service call will be authorized with designated permissions </summary>
        string AuthorizationRoleName { get; set; }
    }
}
