using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ludo
{
    /// <summary>
    /// The player's saved Ludo progress, as the server's GetLudoPlayerProgressData route gives it
    /// and SetLudoPlayerProgressData takes it back.
    /// </summary>
    public class PlayerProgressData
    {
        public DataContainer data;

        public PlayerProgressData()
        {
        }

        public PlayerProgressData(DataContainer data)
        {
            this.data = data;
        }

        /// <summary>
        /// The progress values; whatever the server sends is kept and sent back as it came.
        /// </summary>
        public class DataContainer
        {
            [JsonExtensionData]
            public IDictionary<string, JToken> values = new Dictionary<string, JToken>();
        }
    }
}
