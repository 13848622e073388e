/*
 * Collects the instruction data handed to it in a list instead of writing text; labels, orgs and
 * Close do nothing, and GetList returns the live list, not a copy.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Disa.Outputs
{
    class DisaDataCollectorOutput : IDisaOutput
    {
        readonly List<IDisaData> _list = new List<IDisaData>();
        public void OutInst(IDisaDataImp data)
        {
            _list.Add(data);
        }

        public void Close()
        {
        }

        public List<IDisaData> GetList()
        {
            return _list;
        }

        public void OutLabel(int offset, string name)
        {
            
        }

        public void AddOrg(int addressInByte)
        {

        }
    }
}
