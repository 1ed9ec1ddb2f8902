namespace CommerceServerContrib.CrossTier.Helpers
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Web.Script.Serialization;
    using System.Xml;
    using CommerceServer.Foundation;

    /// <summary>Contains helper methods used for serializing and deserializing data.</summary>
    public static class SerializationHelper
    {
        /// <summary>Serializes the object to json or xml.</summary>
        /// <param name="entity">The entity.</param>
        /// <param name="outputType">The output type.</param>
        /// <returns>Returns Serialized string value of the entity as per the output type</returns>
        public static string Serialize(object entity, string outputType)
        {
            switch (outputType)
            {
                case StringConstants.OutputTypeJson:
                    var jsonSerializer = new JavaScriptSerializer();
                    return jsonSerializer.Serialize(entity);

                case StringConstants.OutputTypeXml:
                    var serializer = new DataContractSerializer(
                        entity.GetType(),
                        new[]
                            {
                                typeof(CommerceRelationshipList), typeof(string[]), typeof(CommerceRelationship)
                            });

                    MemoryStream memoryStream = new MemoryStream();
                    serializer.WriteObject(memoryStream, entity);

                    StreamReader sr = new StreamReader(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    return sr.ReadToEnd();
            }

            return null;
        }

        /// <summary>Deserializes the object from json or xml.</summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="entity">The entity.</param>
        /// <param name="outputType">The output type.</param>
        /// <returns>Returns a deserialized object of type T</returns>
        public static T Deserialize<T>(string entity, string outputType)
        {
            ParameterChecker.CheckForNullOrEmpty(entity, "entity");
            
            switch (outputType)
            {
                case StringConstants.OutputTypeJson:
                    var jsonSerializer = new JavaScriptSerializer();
                    return jsonSerializer.Deserialize<T>(entity);
                case StringConstants.OutputTypeXml:
                    var deSerializer = new DataContractSerializer(
                        typeof(T),
                        new[]
                            {
                                typeof(CommerceRelationshipList), typeof(string[]),
                                typeof(List<CommerceEntity>),
                                typeof(List<object>), typeof(CommerceEntity)
                            });
                    var reader = XmlReader.Create(new StringReader(entity));
                    return (T)deSerializer.ReadObject(reader);
            }

            return default(T);
        }
    }
}
