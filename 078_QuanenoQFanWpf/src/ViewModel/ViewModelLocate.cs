/*
 * Gives views one place to get their view models. The static constructor registers the service and
 * view model types with the MvvmLight SimpleIoc.Default container once, before any member of the
 * class is first used. Each property asks that container for its type. The container builds the
 * object on first request, fills constructor parameters such as DataService from other registered
 * types, and returns the same instance on later calls. Cleanup unregisters the same list, so the
 * two lists must stay in step whenever a type is added.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.QFan.Wpf.Service;
using System.Windows.Threading;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.ViewModel.StatusBar;
using Quaneno.QFan.Wpf.ViewModel.PictureList;
using Quaneno.QFan.Wpf.Model;
using GalaSoft.MvvmLight.Ioc;

namespace Quaneno.QFan.Wpf.ViewModel
{
        /// <summary>
        /// Any number of locator objects can be created, but they all read from the static
        /// SimpleIoc.Default container, so they share one set of view models.
        /// </summary>
        public class ViewModelLocate
        {
                /// <summary>
                /// Register only records the type and builds nothing here. Objects are built lazily
                /// when a getter runs, so the order of these lines does not affect constructor
                /// injection. Still, every type that a constructor asks for has to appear in this
                /// list.
                /// </summary>
                static ViewModelLocate()
                {
                        // The services are shared. Every view model that takes DataService in its
                        // constructor, such as ViewModel_MotorDirection, gets the same DataService
                        // object, so each of them sees the same OnLoad event.
                        SimpleIoc.Default.Register<DataService>();
                        SimpleIoc.Default.Register<RecentFileService>();
                        SimpleIoc.Default.Register<BuildService>();
                        SimpleIoc.Default.Register<MainViewModel>();
                        SimpleIoc.Default.Register<QFanStatusViewModel>();
                        SimpleIoc.Default.Register<ViewModel_Option>();
                        SimpleIoc.Default.Register<ViewModel_VDD>();
                        SimpleIoc.Default.Register<ViewModel_OSC>();
                        SimpleIoc.Default.Register<ViewModel_Resolution>();
                        SimpleIoc.Default.Register<ViewModel_LEDType>();
                        SimpleIoc.Default.Register<ViewModel_IOPin>();
                        SimpleIoc.Default.Register<ViewModel_Radius>();
                        SimpleIoc.Default.Register<ViewModel_MotorDirection>();
                        SimpleIoc.Default.Register<ViewModel_IR>();
                        SimpleIoc.Default.Register<ViewModel_ExrernalPath>();
                        SimpleIoc.Default.Register<PictureListViewModel>();
                        SimpleIoc.Default.Register<ActionTableViewModel>();
                        SimpleIoc.Default.Register<PictureEditorViewModel>();
                }

                /// <summary>
                /// Each getter returns the cached default instance, so two views binding the same
                /// property get the same view model and whatever state it holds.
                /// </summary>
                public MainViewModel Main
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<MainViewModel>();
                        }
                }

                public QFanStatusViewModel Status
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<QFanStatusViewModel>();
                        }
                }

                public ViewModel_Option Option
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_Option>();
                        }
                }

                public ViewModel_VDD VDD
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_VDD>();
                        }
                }

                public ViewModel_OSC OSC
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_OSC>();
                        }
                }

                public ViewModel_Resolution Resolution
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_Resolution>();
                        }
                }

                /// <summary>
                /// The property name and the type name differ here (LED and ViewModel_LEDType), and
                /// bindings use the property name.
                /// </summary>
                public ViewModel_LEDType LED
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_LEDType>();
                        }
                }

                public ViewModel_IOPin IOPin
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_IOPin>();
                        }
                }

                public ViewModel_Radius Radius
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_Radius>();
                        }
                }

                public ViewModel_MotorDirection MotorDirection
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_MotorDirection>();
                        }
                }

                public ViewModel_IR IR
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_IR>();
                        }
                }

                /// <summary>
                /// Bindings use ExternalPath, while the type keeps the spelling
                /// ViewModel_ExrernalPath, which the Register, GetInstance and Unregister lines
                /// must use as it stands.
                /// </summary>
                public ViewModel_ExrernalPath ExternalPath
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ViewModel_ExrernalPath>();
                        }
                }

                public PictureListViewModel PictureList
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<PictureListViewModel>();
                        }
                }

                public ActionTableViewModel ActionTable
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<ActionTableViewModel>();
                        }
                }

                public PictureEditorViewModel PictureEditor
                {
                        get
                        {
                                return SimpleIoc.Default.GetInstance<PictureEditorViewModel>();
                        }
                }

                /// <summary>
                /// Removes the registrations the static constructor made, along with their cached
                /// instances. The static constructor does not run a second time, so after Cleanup a
                /// getter no longer finds its type registered. Cleanup therefore belongs at the end
                /// of the application's life, and any type added to the constructor should be added
                /// here too.
                /// </summary>
                public static void Cleanup()
                {
                        SimpleIoc.Default.Unregister<DataService>();
                        SimpleIoc.Default.Unregister<RecentFileService>();
                        SimpleIoc.Default.Unregister<BuildService>();
                        SimpleIoc.Default.Unregister<MainViewModel>();
                        SimpleIoc.Default.Unregister<QFanStatusViewModel>();
                        SimpleIoc.Default.Unregister<ViewModel_Option>();
                        SimpleIoc.Default.Unregister<ViewModel_VDD>();
                        SimpleIoc.Default.Unregister<ViewModel_OSC>();
                        SimpleIoc.Default.Unregister<ViewModel_Resolution>();
                        SimpleIoc.Default.Unregister<ViewModel_LEDType>();
                        SimpleIoc.Default.Unregister<ViewModel_IOPin>();
                        SimpleIoc.Default.Unregister<ViewModel_Radius>();
                        SimpleIoc.Default.Unregister<ViewModel_MotorDirection>();
                        SimpleIoc.Default.Unregister<ViewModel_IR>();
                        SimpleIoc.Default.Unregister<ViewModel_ExrernalPath>();
                        SimpleIoc.Default.Unregister<PictureListViewModel>();
                        SimpleIoc.Default.Unregister<ActionTableViewModel>();
                        SimpleIoc.Default.Unregister<PictureEditorViewModel>();
                }
        }
}
