/*
 * Builds, for one door-access audit entry, a graph of how the entry's credential reaches the
 * audited door, and opens an editor for any node the user picks. The constructor takes the door,
 * credential and video providers, either injected or resolved from the Splat locator, loads the
 * audited door, and sets the tab title and breadcrumbs. GetCredentialGraph loads the credential
 * and builds vertices and edges for user, credential, access profiles, door groups and door. Its
 * result goes into CredentialGraph, and its errors go to the log and the shell status line.
 * NodeEditCommand checks the clicked vertex's type and navigates through the host screen's router.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Text;
using System.Windows;
using System.Windows.Media;

using ReactiveUI;

using Splat;

using Sytaro.Client.Entities;
using Sytaro.Communication.Common;


using Sytaro.Core;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;

using Sytaro.LandeLin.Graphing;
using Sytaro.LandeLin.Graphing.Models;

using Sytaro.LandeLin.Identity;

using Sytaro.LandeLin.Providers;

using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// A routable tab view model whose behaviour is all wired in the constructor; CredentialGraph
    /// stays null until GetCredentialGraph has run successfully.
    /// </summary>
    public class ViewUserAccessAuditNodeViewModel : TabReactiveObject, IViewUserAccessAuditNodeViewModel
    {
        #region fields    

        private IDoorProvider _doorProvider;
        private ICredentialProvider _credentialProvider;
        private IVideoIntegrationProvider _videoIntegrationProvider;
        private SytaroGraph _credentialGraph;

        #endregion

        #region commands

        public ReactiveCommand<Unit, SytaroGraph> GetCredentialGraph { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowGraphView { get; private set; }
        public ReactiveCommand<DataVertex, Unit> NodeEditCommand { get; private set; }

        #endregion

        #region properties

        /// <summary>
        /// Raises a property-change notification, so bindings see each graph that
        /// GetCredentialGraph produces.
        /// </summary>
        public SytaroGraph CredentialGraph
        {
            get { return _credentialGraph; }
            set { this.RaiseAndSetIfChanged(ref _credentialGraph, value); }
        }

        #endregion        

        /// <summary>
        /// Resolved from the locator when the object is created; it is used only to show exception
        /// messages from the graph command.
        /// </summary>
        ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        public ViewUserAccessAuditNodeViewModel(IScreen screen, User user, DoorAccessAuditDTO doorAccessAuditDTO, IDoorProvider doorProvider = null, ICredentialProvider credentialProvider = null, IVideoIntegrationProvider videoIntegrationProvider = null) 

        {
            HostScreen = screen;

            // The door is fetched once here, and the graph command's closure captures it to match
            // door privileges by DoorId.
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            var door = _doorProvider.GetDoor(doorAccessAuditDTO.DoorId);
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();

            _title = $"{doorAccessAuditDTO.DoorName}(node-view)";

            var userName = "";
            // Empty-string checks pick the format: both names give "Last, First"; an empty first
            // name gives only the last name; otherwise only the first name is used, e.g. FirstName
            // "Ana" and LastName "" gives "Ana".
            if (user.LastName != "" && user.FirstName != "")
                userName = $"{user.LastName}, {user.FirstName}";
            else if (user.FirstName == "")
                userName = $"{user.LastName}";
            else
                userName = $"{user.FirstName}";

            // Four crumbs: user name, door name, the "DoorAccessAudit" resource text for the
            // current culture, and the tab title.
            Breadcrumbs = new List<string>(3) { userName,doorAccessAuditDTO.DoorName, Core.Properties.Resources.ResourceManager.GetString("DoorAccessAudit", Core.Localization.TranslationSource.Instance.CurrentCulture), _title };

            GetCredentialGraph = ReactiveCommand.CreateFromTask(async _ =>
            {
                // The credential is awaited, but the door's assigned groups load synchronously;
                // only groups in this list can appear as door-group vertices.
                var credential = await _credentialProvider.GetCredentialGraphAsync(doorAccessAuditDTO.CredentialId);                
                var doorGroups = _doorProvider.GetAssignedDoorGroups(doorAccessAuditDTO.DoorId);

                var graph = new SytaroGraph();
                var edgesToDoor = new List<DataEdge>();
                // GroupId values are fixed per role: 1 for user and credential, 3 for the door,
                // apGroupSeed (100) for access profiles and their door groups, and 1000 for groups
                // granted directly to the credential.
                var userNode = new DataVertex()
                {
                    Type = NodeTypeEnum.User,
                    Text = $"{credential.User.FirstName} {credential.User.LastName}",
                    GroupId = 1,
                    ItemId = credential.User.UserId
                };

                var credentialNode = new DataVertex()
                {
                    IconName = "PeopleMultiple",
                    Type = NodeTypeEnum.Credential,
                    Text = $"{SerializationHelper.ByteArrayToHexString(credential.CryptoExternallyPrintedNumber)} ({credential.Name})",
                    GroupId = 1,
                    ItemId = doorAccessAuditDTO.CredentialId
                };
                graph.AddVertex(userNode);
                graph.AddVertex(credentialNode);
                // The user→credential edge is added unconditionally, so every graph has at least
                // the user, credential and door vertices.
                DataEdge userCredEdge = new DataEdge(userNode, credentialNode, 1);
                graph.AddEdge(userCredEdge);

                var doorNode = new DataVertex()
                {
                    IconName = "DoorLockOpen",
                    Type = NodeTypeEnum.Door,
                    Text = $"{doorAccessAuditDTO.DoorName}",
                    GroupId = 3,
                    ItemId = doorAccessAuditDTO.DoorId
                };
                graph.AddVertex(doorNode);

                // Edges that end at the door are collected in edgesToDoor rather than added at
                // once, and are only added after all three privilege loops finish.
                int apGroupSeed = 100;
                // An access profile enters the graph only if one of its combined privileges
                // reaches the audited door, either naming the door itself or naming one of the
                // door's assigned groups.
                foreach (var ap in credential.AssignedAccessProfiles)
                {
                    var accessProfileNode = new DataVertex()
                    {
                        IconName = "Brick",
                        Type = NodeTypeEnum.AccessProfile,
                        Text = $"{ap.Name}",
                        GroupId = apGroupSeed,
                        ItemId = ap.AccessProfileId
                    };

                    foreach(var cp in ap.CombinedPrivileges)
                    {
                        if(cp.ItemType == PrivilegeItemType.Door)
                        {
                            // A direct door privilege gives the path credential→profile→door; the
                            // profile→door edge waits in edgesToDoor.
                            if (cp.ItemId == door.DoorId)
                            {
                                graph.AddVertex(accessProfileNode);
                                graph.AddEdge(new DataEdge(credentialNode, accessProfileNode, 1));                                
                                edgesToDoor.Add(new DataEdge(accessProfileNode, doorNode, 1));
                            }
                        }
                        if (cp.ItemType == PrivilegeItemType.DoorGroup)
                        {
                            // Because doorGroups holds only the audited door's groups, a match
                            // means this privilege reaches the door through that group, giving
                            // credential→profile→group→door.
                            var foundDoorGroup = doorGroups.Where(x=>x.DoorGroupId == cp.ItemId).FirstOrDefault();
                            if(foundDoorGroup != null)
                            {
                                var doorGroupNode = new DataVertex()
                                {
                                    IconName = "Places",
                                    Type = NodeTypeEnum.DoorGroup,
                                    Text = $"{foundDoorGroup.DoorGroupName}",
                                    GroupId = apGroupSeed,
                                    ItemId = foundDoorGroup.DoorGroupId
                                };
                                graph.AddVertex(doorGroupNode);
                                graph.AddVertex(accessProfileNode);
                                graph.AddEdge(new DataEdge(credentialNode, accessProfileNode, 1));
                                graph.AddEdge(new DataEdge(accessProfileNode, doorGroupNode, 1));

                                edgesToDoor.Add(new DataEdge(doorGroupNode, doorNode, 1));                                
                            }
                        }
                        apGroupSeed = apGroupSeed++;
                    }
                }

                int dgGroupSeed = 1000;
                // Door-group privileges held directly by the credential skip access profiles: each
                // group that contains the audited door is linked straight from the credential and
                // queued to connect to the door.
                foreach (var dgp in credential.AssignedCredentialDoorGroupPrivileges)
                {

                    var foundDoorGroup = doorGroups.Where(x => x.DoorGroupId == dgp.DoorGroupId).FirstOrDefault();
                    
                    if (foundDoorGroup != null)
                    {
                        Brush b = (Brush)Application.Current.Resources.FindName("DoorColor");
                        var doorGroupNode = new DataVertex()
                        {
                            IconName = "Places",
                            Type = NodeTypeEnum.DoorGroup,
                            Text = $"{foundDoorGroup.DoorGroupName}",
                            GroupId = 1000,
                            ItemId = foundDoorGroup.DoorGroupId
                        };
                        graph.AddVertex(doorGroupNode);                        
                        graph.AddEdge(new DataEdge(credentialNode, doorGroupNode, 1));

                        edgesToDoor.Add(new DataEdge(doorGroupNode, doorNode, 1));                        
                    }
                    dgGroupSeed = dgGroupSeed++;
                }

                // A direct door privilege on the audited door adds a credential→door edge at the
                // front of the queue, one per matching privilege, so it is added before the other
                // door edges.
                foreach (var dp in credential.AssignedCredentialDoorPrivileges)
                {
                    if(dp.DoorId == door.DoorId)
                    {
                        edgesToDoor.Insert(0, new DataEdge(credentialNode, doorNode, 1));
                    }
                }

                // The queued door edges are added last, after every vertex they connect has been
                // added, with direct credential→door edges first.
                foreach (var edge in edgesToDoor)
                {
                    graph.AddEdge(edge);
                }

                var isDirected = graph.IsDirected;
                graph.TrimEdgeExcess();         

                return graph;
            });

            // Each successful run replaces the whole graph rather than merging into the previous
            // one.
            GetCredentialGraph.Subscribe(graph =>
            {
               CredentialGraph = graph;
            });

            // Failures are logged, then shown in the shell's status line.
            GetCredentialGraph.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading acces audit users assigned to a user", ex);
                _shellViewModel.StatusUpdate = ex.Message;
            });            

            // Reads the DoorModuleManage claim on every click and passes it as the edit flag to
            // the door and door-group editors.
            NodeEditCommand = ReactiveCommand.Create<DataVertex, System.Reactive.Unit>(selectedVertex =>
            {
                bool canEditDoor = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
                if (selectedVertex.Type == NodeTypeEnum.Door)
                {
                    // The door is reloaded by the vertex's ItemId, so it can differ from the door
                    // object fetched in the constructor only if the provider returns a new
                    // instance.
                    var foundDoor = _doorProvider.GetDoor(selectedVertex.ItemId);
                    IEditDoorViewModel editDoorViewModel = new EditDoorViewModel(screen, foundDoor, canEditDoor, _doorProvider, _videoIntegrationProvider, 0);
                    screen.Router.Navigate.Execute(editDoorViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.DoorGroup)
                {
                    // The door-group provider is not held as a field; it is resolved from the
                    // locator on each door-group click.
                    var doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
                    var foundDoorGroup = doorGroupProvider.GetDoorGroup(selectedVertex.ItemId);
                    IEditDoorGroupViewModel editDoorGroupViewModel = new EditDoorGroupViewModel(screen, foundDoorGroup, canEditDoor,doorGroupProvider, 1);

                    screen.Router.Navigate.Execute(editDoorGroupViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.AccessProfile)
                {
                    // Opens the general access-profile management view with null arguments, so the
                    // clicked profile's ItemId is not passed on.
                    IManageAccessProfilesViewModel manageAccessProfileViewModel = new ManageAccessProfilesViewModel(screen, null, null, "Access");

                    screen.Router.Navigate.Execute(manageAccessProfileViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.User)
                {
                    // Opens the user given to the constructor, not the credential's user shown in
                    // the vertex text.
                    IEditUserViewModel editUserViewModel = new EditUserViewModel(screen, user, null, 1, false);
                    screen.Router.Navigate.Execute(editUserViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.Credential)
                {
                    // Casts the user editor's SelectedItem to the credentials view model, so that
                    // item must implement IManageUserCredentialsViewModel or the cast throws. It
                    // then starts editing the audited credential before navigating. The audit's
                    // CredentialId is used, which equals the credential vertex's ItemId.
                    IEditUserViewModel editUserViewModel = new EditUserViewModel(screen, user, null, 1, false);
                    var manageUserCredentialsViewModel = ((IManageUserCredentialsViewModel)editUserViewModel.SelectedItem);

                    var credential = _credentialProvider.GetCredential(doorAccessAuditDTO.CredentialId);
                    manageUserCredentialsViewModel.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential));
                    screen.Router.Navigate.Execute(editUserViewModel);
                }
                return System.Reactive.Unit.Default;
            });

           NodeEditCommand.Subscribe();



        }
        #region IRoutableViewModel implmentation

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            // A fixed route segment, the same for every audit entry and door.
            get { return "ViewUserAccessAuditNodes"; }
        }
        #endregion
    }

}
