/*
 * Holds a project's client, description and project number. The parameterless constructor sets all
 * three to empty strings, and the other takes the client from its argument as given, null
 * included.
 */
namespace Quaneno.NorriTec.Core
{
    public class ProjectInformation
    {
        public string Client { get; set; }

        public string Description { get; set; }

        public string ProjectNo { get; set; }

        public ProjectInformation()
        {
            ProjectNo = string.Empty;
            Description = string.Empty;
            Client = string.Empty;
        }

        public ProjectInformation(string client)
        {
            ProjectNo = string.Empty;
            Description = string.Empty;
            Client = client;
        }
    }
}
