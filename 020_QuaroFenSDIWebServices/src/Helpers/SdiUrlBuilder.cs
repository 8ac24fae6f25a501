namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Builds service addresses: the location's base address (its Description), a proxy path and
    /// the service name, e.g. http://soaservices.example/sdi/proxy/VaultRetrieve_1_0.
    /// </summary>
    public static class SdiUrlBuilder
    {
        public static string Build(SdiServices service)
        {
            return Build(service, SdiLocations.Production);
        }

        public static string Build(SdiServices service, SdiLocations location)
        {
            return Util.GetEnumDescription(location) + "/sdi/proxy/" + service;
        }

        /// <summary>
        /// Addresses of the manufacturing services, such as datastore_1_0.
        /// </summary>
        public static string ManufacturingBuild(SdiServices service, SdiLocations location)
        {
            return Util.GetEnumDescription(location) + "/manufacturing/proxy/" + service;
        }
    }
}
