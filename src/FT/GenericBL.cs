/*
 * Result carrier for business calls, and an appSettings admin switch.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace FT.GenericBL
{
    public class GenericResponse
    {
        public bool ResponseStatus;
        public DataSet ResponseDataset = new DataSet();
        public List<string> Messages = new List<string>();
    }

    public static class GenericConfigManager
    {
        public static bool IsAdminUser
        {
            // Only the exact lowercase text true counts; True or a missing key give false.
            get { return ConfigurationManager.AppSettings["IsAdminUser"] == "true"; }
        }
    }
}
