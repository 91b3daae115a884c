/*
 * Pairs a name with a ScheduleValue. Apart from its empty constructor, the class has no behaviour.
 */
using GalaSoft.MvvmLight;
using Albevo.Mobile.Proxies;
using GalaSoft.MvvmLight.Ioc;
using Albevo.Mobile.Core;

namespace SolriTra.Mobile.Framework
{
    public class ModuleItem
    {
        public ModuleItem()
        {	
            
        }
        public string Name { get; set; }
        public ScheduleValue Value { get; set; }

    }

}
