/*
 * Builds a graph showing how one credential reaches one door for a door access audit, and lets the
 * user open an editor for any node in it. The constructor resolves its providers, sets the tab
 * title and breadcrumbs, then wires two commands. GetCredentialGraph loads the credential and
 * links it to the door through access profiles, door-group privileges and direct door privileges.
 * Each graph it returns is stored in CredentialGraph, and its errors go to the log and the shell
 * status line. NodeEditCommand looks at the clicked vertex's type and navigates the host screen's
 * router to the matching editor.
 */
using System.Collections.Generic;
using System.Linq;
using Sytaro.LandeLin.Providers;
using System;
using ReactiveUI;
using Sytaro.LandeLin.Graphing.Models;
using Splat;
using System.Reactive;
using System.Windows.Media;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Sytaro.Client.Entities;
using System.Windows;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;

namespace Sytaro.LandeLin.ViewModels
{
    public class ViewDoorAccessAuditNodeViewModel : TabReactiveObject, IViewDoorAccessAuditNodeViewModel
    {
        private IDoorProvider _doorProvider;
        private ICredentialProvider _credentialProvider;
        private IUserProvider _userProvider;
        private IVideoIntegrationProvider _videoIntegrationProvider;
        public ReactiveCommand<Unit, SytaroGraph> GetCredentialGraph { get; private set; }
        public ReactiveCommand<Unit, Unit> ShowGraphView { get; private set; }

        public ReactiveCommand<DataVertex, Unit> NodeEditCommand { get; private set; }

        private SytaroGraph _credentialGraph;
        public SytaroGraph CredentialGraph
        {
            get { return _credentialGraph; }
            // RaiseAndSetIfChanged raises a change notification only when a different graph is
            // assigned, so a bound view redraws once per new result.
            set { this.RaiseAndSetIfChanged(ref _credentialGraph, value); }
        }

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// This field is resolved from the Splat locator when the object is created, before the
        /// constructor body runs.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// The door and credentialDTO are captured by the command closures, so every graph this
        /// instance builds covers that single credential and door pair. Providers left null fall
        /// back to the Splat locator.
        /// </summary>
        public ViewDoorAccessAuditNodeViewModel(IScreen screen, Door door, CredentialAccessAuditDTO credentialDTO, IDoorProvider doorProvider = null, ICredentialProvider credentialProvider = null, IUserProvider userProvider = null, IVideoIntegrationProvider videoIntegrationProvider = null)
        {
            HostScreen = screen;

            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();
            // A credential named "Badge 7" gives the title "Badge 7 (node-view)".
            _title = string.Format("{0} (node-view)", credentialDTO.CredentialName);
            // The breadcrumb trail is the door name, then the "DoorAccessAudit" resource text in
            // the current UI culture, then the title.
            Breadcrumbs = new List<string>(3) { door.Name, Core.Properties.Resources.ResourceManager.GetString("DoorAccessAudit", Core.Localization.TranslationSource.Instance.CurrentCulture), _title };

            // Each execution builds a new SytaroGraph from scratch. The credential is fetched
            // asynchronously, but the door groups are fetched synchronously.
            GetCredentialGraph = ReactiveCommand.CreateFromTask(async _ =>
            {
                var credential = await _credentialProvider.GetCredentialGraphAsync(credentialDTO.CredentialId);
                // A door-group privilege is drawn only if its group id is found in this list.
                var doorGroups = _doorProvider.GetAssignedDoorGroups(door.DoorId);

                var graph = new SytaroGraph();

                // Every edge that ends at the door node is collected here and added last. This
                // lets a direct credential-to-door edge be placed ahead of all other door edges.
                List<DataEdge> edgesToDoor = new List<DataEdge>();

                // The user and credential share GroupId 1 and the door uses 3. Access-profile
                // branches take ids counted up from 100, and directly assigned door groups all use
                // 1000.
                var userNode = new DataVertex()
                {
                    Type = NodeTypeEnum.User,
                    Text = $"{credential.User.FirstName} {credential.User.LastName}",
                    GroupId = 1,
                    ItemId = credential.User.UserId,
                };
                var credentialNode = new DataVertex()
                {
                    IconName = "PeopleMultiple",
                    Type = NodeTypeEnum.Credential,
                    Text = $"{credential.StampedId} ({credential.Name})",
                    GroupId = 1,
                    ItemId = credential.CredentialId
                };
                graph.AddVertex(userNode);
                graph.AddVertex(credentialNode);
                // The user-to-credential edge is always present, whatever privileges follow.
                var userCredEdge = new DataEdge(userNode, credentialNode, 1);
                graph.AddEdge(userCredEdge);

                //add door node for all access types
                var doorNode = new DataVertex()
                {
                    IconName = "DoorLockOpen",
                    Type = NodeTypeEnum.Door,
                    Text = $"{door.Name}",
                    GroupId = 3,
                    ItemId = door.DoorId
                };
                graph.AddVertex(doorNode);


                // apGroupSeed grows once per combined privilege, not once per profile. Suppose the
                // first profile has three privileges. The profile node gets 100, and a door group
                // found on its second privilege gets 101. The next profile then starts at 103.
                int apGroupSeed = 100;
                int dgGroupSeed = 1000;

                foreach (var ap in credential.AssignedAccessProfiles)
                {
                    // A vertex is created for every profile, but it is added to the graph only
                    // when one of its privileges leads to this door.
                    var accessProfileNode = new DataVertex()
                    {
                        IconName = "Brick",
                        Type = NodeTypeEnum.AccessProfile,
                        Text = $"{ap.Name}",
                        GroupId = apGroupSeed,
                        ItemId = ap.AccessProfileId
                    };


                    foreach (var cp in ap.CombinedPrivileges)
                    {
                        if (cp.ItemType == PrivilegeItemType.Door)
                        {
                            // A door privilege for this exact door yields the path credential →
                            // profile → door. The profile-to-door edge is held back in
                            // edgesToDoor.
                            if ((cp.ItemId == door.DoorId)) // check if ap has the specific door
                            {
                                graph.AddVertex(accessProfileNode);
                                var apc = new DataEdge(credentialNode, accessProfileNode, 1);
                                graph.AddEdge(apc);

                                var apd = new DataEdge(accessProfileNode, doorNode, 1);
                                edgesToDoor.Add(apd);
                            }
                        }
                        if (cp.ItemType == PrivilegeItemType.DoorGroup)
                        {
                            // A door-group privilege counts only when its group is in doorGroups.
                            // It yields credential → profile → group, and the group-to-door edge
                            // is deferred.
                            var foundDoorGroup = doorGroups.Where(x => x.DoorGroupId == cp.ItemId).FirstOrDefault();
                            if (foundDoorGroup != null)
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

                                var apc = new DataEdge(credentialNode, accessProfileNode, 1);
                                graph.AddEdge(apc);

                                var apdg = new DataEdge(accessProfileNode, doorGroupNode, 1);
                                graph.AddEdge(apdg);

                                var dgd = new DataEdge(doorGroupNode, doorNode, 1);
                                edgesToDoor.Add(dgd);
                            }
                        }
                        //increment the group id to correlate nodes together near them easier
                        apGroupSeed++;
                    }
                }

                //display door groups privileges directly assigned to credential
                foreach (var dgp in credential.AssignedCredentialDoorGroupPrivileges)
                {
                    // Door-group privileges held directly by the credential skip the
                    // access-profile layer. They give credential → group, with the group-to-door
                    // edge deferred.
                    var foundDoorGroup = doorGroups.Where(x => x.DoorGroupId == dgp.DoorGroupId).FirstOrDefault();
                    if (foundDoorGroup != null)
                    {
                        var b = (System.Windows.Media.Brush)System.Windows.Application.Current.Resources.FindName("DoorColor");
                        var doorGroupNode = new DataVertex()
                        {
                            IconName = "Places",
                            Type = NodeTypeEnum.DoorGroup,
                            Text = $"{foundDoorGroup.DoorGroupName}",
                            GroupId = 1000,
                            ItemId = foundDoorGroup.DoorGroupId
                        };
                        graph.AddVertex(doorGroupNode);

                        var dgc = new DataEdge(credentialNode, doorGroupNode, 1);
                        graph.AddEdge(dgc);

                        var dgd = new DataEdge(doorGroupNode, doorNode, 1);
                        edgesToDoor.Add(dgd);
                    }
                    //increment the group id to correlate nodes together near them easier
                    dgGroupSeed++;
                }

                //show the direct door privilege at 1st position
                foreach (var dp in credential.AssignedCredentialDoorPrivileges)
                {
                    // Each matching direct door privilege inserts a credential-to-door edge at
                    // index 0. That edge is therefore added to the graph before every profile or
                    // group edge into the door.
                    if (dp.DoorId == door.DoorId)
                    {
                        edgesToDoor.Insert(0, new DataEdge(credentialNode, doorNode, 1));
                    }
                }

                // The deferred edges into the door are added only now, after every vertex they
                // connect has been added.
                foreach (var edge in edgesToDoor)
                {
                    graph.AddEdge(edge);
                }
                var isD = graph.IsDirected;
                graph.TrimEdgeExcess();
                return graph;
            });
            // Each successful result replaces CredentialGraph.
            GetCredentialGraph.Subscribe(graph =>
            {
                CredentialGraph = graph;
            });
            GetCredentialGraph.ThrownExceptions.Subscribe(ex =>
                {
                    // The failure is logged and shown in the shell's status line.
                    this.Log().ErrorException("Error loading acces audit users assigned to a door", ex);
                    // The exception message is copied into the shell's StatusUpdate.
                    _shellViewModel.StatusUpdate = ex.Message;
                }
            );
            // The manage-door claim is read from the current principal on every click. The door
            // and door-group editors receive it as a flag, but the user editors are built with
            // false.
            NodeEditCommand = ReactiveCommand.Create<DataVertex, Unit>((DataVertex selectedVertex) =>
            {
                var hasClaim = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);

                if (selectedVertex.Type == NodeTypeEnum.Door)
                {
                    // The vertex's ItemId is used to reload the full door before its editor is
                    // built.
                    var d = _doorProvider.GetDoor(selectedVertex.ItemId);
                    IEditDoorViewModel editDoorViewModel = new EditDoorViewModel(screen, d, hasClaim, _doorProvider, _videoIntegrationProvider);
                    // Navigating through the host screen's router opens the editor in place of
                    // this view.
                    screen.Router.Navigate.Execute(editDoorViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.DoorGroup)
                {
                    // The door-group provider is taken from the Splat locator on each click rather
                    // than held in a field.
                    var dgp = Locator.Current.GetService<IDoorGroupProvider>();
                    var dg = dgp.GetDoorGroup(selectedVertex.ItemId);
                    IEditDoorGroupViewModel editDoorGroupViewModel = new EditDoorGroupViewModel(screen, dg, hasClaim, dgp);
                    screen.Router.Navigate.Execute(editDoorGroupViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.AccessProfile)
                {
                    var accessProfile = _doorProvider.GetDoor(selectedVertex.ItemId);
                    // The access-profile branch navigates to a management view built only from the
                    // screen.
                    IManageAccessProfilesViewModel addDoorAccessProfileViewModel = new ManageAccessProfilesViewModel(screen);
                    screen.Router.Navigate.Execute(addDoorAccessProfileViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.User)
                {
                    var user = _userProvider.GetUser(selectedVertex.ItemId);
                    IEditUserViewModel userViewModel = new EditUserViewModel(screen, user, false, userProvider: null);
                    screen.Router.Navigate.Execute(userViewModel);
                }
                else if (selectedVertex.Type == NodeTypeEnum.Credential)
                {
                    var credential = _credentialProvider.GetCredential(selectedVertex.ItemId);
                    User user = null;
                    // When the loaded credential has no User attached, the user is fetched
                    // separately by the credential's UserId.
                    if (credential.User == null)
                    {
                        user = _userProvider.GetUser(credential.UserId);
                    }
                    else
                    {
                        user = credential.User;
                    }
                    IEditUserViewModel userViewModel = new EditUserViewModel(screen, user, false);
                    // The user editor's SelectedItem is cast to the credentials view model. Its
                    // edit command runs with the credential mapped to a DTO before navigation, so
                    // the editor opens on that credential.
                    var userCredentialsViewModel = (IManageUserCredentialsViewModel)userViewModel.SelectedItem;
                    userCredentialsViewModel.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential));

                    screen.Router.Navigate.Execute(userViewModel);
                }
                return Unit.Default;
            });
            NodeEditCommand.Subscribe();
        }

        /// <summary>
        /// The router uses this segment to identify the view.
        /// </summary>
        public string UrlPathSegment => "ViewDoorDirectUsers";
    }
}
