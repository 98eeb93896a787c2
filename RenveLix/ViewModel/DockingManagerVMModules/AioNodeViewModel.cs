/*
 * Extends the tree node base with a per-instance GUID string, fixed in the constructor, and four
 * panel view models that only derived classes can assign and that stay null until they do.
 */
using System;

namespace RenveLix.ViewModel.DockingManagerVMModules
{
    /// <summary>
    /// 配置和模块基类
    /// </summary>
    public class AioNodeViewModel<T> : BaseNodeViewModel<T> where T : AioNodeViewModel<T>
    {
        public AioNodeViewModel():base()
        {
            NodeGuid = Guid.NewGuid().ToString();
        }

        public string NodeGuid
        {
            get;
        }

        public ImageViewModel Image
        {
            get;
            protected set;
        }

        public ParameterViewModel Parameter
        {
            get;
            protected set;
        }

        public ProcessImageViewModel ProcessImage
        {
            get;
            protected set;
        }

        public AddressMapViewModel AddressMap
        {
            get;
            protected set;
        }
    }
}
