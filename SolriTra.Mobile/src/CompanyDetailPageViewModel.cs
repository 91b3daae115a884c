/*
 * Builds the grouped list shown on a company's detail page and reacts to taps on its rows. Init
 * stores the company id and starts GetTableData, whose task is wrapped into DataSource for
 * binding. GetTableData first loads the company into the shared company field, then calls six
 * section builders that all read that field; three of them await further lookups and are joined
 * with Task.WhenAll. Sections are appended in a fixed order and empty ones are dropped.
 * ItemTappedCommand dispatches on the tapped cell's type to open a link, navigate to the expo map
 * or run the cell's own command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using Albevo.Mobile.Domain;
using Punchclock;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class CompanyDetailPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Keeps the two mediators used for company, category, logo and document lookups, and logs
        /// a view of the page when it is created.
        /// </summary>
        public CompanyDetailPageViewModel(ViewModelCommonServices services, SponsorExhibitorsMediator sponsorsExhibitorsMedator, ProgramMediator programMediator) : base(services)
        {
            Title = "Exhibitor";

            SponsorExhibitorsMediator = sponsorsExhibitorsMedator;
            ProgramMediator = programMediator;

            LogView("CompanyDetails");
        }

        /// <summary>
        /// Replaced on each Init call with a wrapper around the GetTableData task; each group pairs
        /// a section header with its row view models.
        /// </summary>
        public NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> DataSource
        {
            get { return dataSource; }
            set { Set(() => DataSource, ref dataSource, value); }
        }

        /// <summary>
        /// Created lazily on first read and reused after that. The tapped cell is tested against
        /// the handled types in order: a contact cell with a URI, a resource cell, a booth cell,
        /// and last any cell with its own ItemSelectedCommand. Only the booth branch returns a real
        /// task, the one from navigation; the other branches, unhandled cells and caught exceptions
        /// all return an already completed task.
        /// </summary>
        public AsyncRelayCommand<BaseDynamicListViewCellViewModel> ItemTappedCommand
        {
            get
            {
                return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<BaseDynamicListViewCellViewModel>(cellVm =>
                    {
                        try
                        {
                            var contactCell = cellVm as ContactCellViewModel;
                            // A contact cell without a URI is not handled here and falls through
                            // to the later checks.
                            if (contactCell != null && contactCell.CellUri != null)
                            {
                                var nativeServices = DependencyService.Get<INativeServices>();
                                nativeServices.LaunchUriAsync(contactCell.CellUri);

                                // The analytics label is the link label followed directly by the
                                // company name, so company must already have been loaded by
                                // GetTableData.
                                LogEvent("Exhibitors", EventActions.Click, EventLabels.CompanyContactLink + company.Name);

                                return Task.FromResult(true);
                            }

                            var resourceCell = cellVm as CompanyResourcesCellViewModel;
                            if (resourceCell != null)
                            {
                                Device.OpenUri(resourceCell.Uri);

                                // The label is the resource label, then the company name, a hyphen
                                // and the resource title.
                                LogEvent("Exhibitors", EventActions.Click, EventLabels.ResourceClicked + company.Name + "-" + resourceCell.Title);

                                return Task.FromResult(true);
                            }

                            var boothCell = cellVm as BoothCellViewModel;
                            if (boothCell != null)
                            {
                                // Passes the loaded company and the booth's stored coordinates to
                                // the expo page; the navigation task is returned to the command.
                                var mapParameter = new MapParameter(company, boothCell.Coordinates);

                                return NavigationService.NavigateTo("ExpoPage", mapParameter);
                            }

                            // Fallback for any other cell type: run the cell's own selection
                            // command, if it has one, with no parameter.
                            if (cellVm?.ItemSelectedCommand != null)
                            {
                                cellVm.ItemSelectedCommand.Execute(null);
                                return Task.FromResult(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            HandleException(ex, true);
                        }
                        return Task.FromResult(true);
                    }));
            }
        }

        /// <summary>
        /// Set only by Init and read by GetTableData to fetch the company.
        /// </summary>
        private Guid CompanyId { get; set; }
        private NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> dataSource;
        private AsyncRelayCommand<BaseDynamicListViewCellViewModel> itemTappedCommand;
        private readonly SponsorExhibitorsMediator SponsorExhibitorsMediator;
        private readonly ProgramMediator ProgramMediator;
        /// <summary>
        /// The loaded company, written by GetTableData before any section builder runs; the
        /// builders and the tap handler read it.
        /// </summary>
        private Company company;

        /// <summary>
        /// Must be called before the page shows data; it starts loading at once, and each call
        /// restarts the load for the given id.
        /// </summary>
        public void Init(Guid companyId)
        {
            CompanyId = companyId;

            DataSource = new NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>>(GetTableData(), null);
        }

        private async Task<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> GetTableData()
        {
            try
            {
                // Loaded first because every section builder below reads company.
                company = await SponsorExhibitorsMediator.GetCompanyById(CompanyId);

                var groupedData = new ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();

                // Builders run in call order; the three async ones run until their first await and
                // then continue concurrently, while the three synchronous ones return their
                // section directly.
                var titleTask = AddTitleSection();
                var locationSection = AddLocationSection();
                var descriptionSection = AddDescriptionSection();
                var contactSection = AddContactSection();
                var documentTask = AddDocumentsSection();
                var attributesTask = AddAttributesSection();

                // Only the async builders need awaiting. Each builder catches its own exceptions
                // and returns null, so a failing section is just left out, and the .Result reads
                // below do not block.
                await Task.WhenAll(new Task[] {titleTask, documentTask, attributesTask});

                // Sections are appended in the fixed order title, location, description, contact,
                // resources, attributes, whatever order the tasks finished in.
                if (titleTask.Result != null)
                {
                    groupedData.Add(titleTask.Result);
                }

                if (locationSection != null)
                {
                    groupedData.Add(locationSection);
                }

                if (descriptionSection != null)
                {
                    groupedData.Add(descriptionSection);
                }

                // The contact builder returns a group even when it has no cells, so an empty one
                // is filtered out here by count.
                if (contactSection != null && contactSection.Count > 0)
                {
                    groupedData.Add(contactSection);
                }

                if (documentTask.Result != null)
                {
                    groupedData.Add(documentTask.Result);
                }

                if (attributesTask.Result != null)
                {
                    // Attributes yield one section per category key, appended in the order they
                    // were built.
                    foreach (var attributesSection in attributesTask.Result)
                        groupedData.Add(attributesSection);
                }

                return groupedData;
            }
            catch (Exception ex)
            {
                // On failure the page gets an empty list instead of a faulted task.
                HandleException(ex);
            }

            return new ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();
        }

        /// <summary>
        /// Builds the header section with an empty title: one title cell holding the name, a level
        /// looked up from the company's category ids, and a logo URL made by plain string
        /// concatenation of the base logo URL and company.Logo, so the base must carry any
        /// separator. Returns null on failure.
        /// </summary>
        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddTitleSection()
        {
            try
            {
                var headerViewModel = new SessionDetailsListHeaderViewModel(string.Empty, true);
                var url = SponsorExhibitorsMediator.BaseLogoUrl();
                var cellItems = new List<CompanyTitleCellViewModel>();

                var level = await SponsorExhibitorsMediator.CompanyLevel(company.CategoryIds);
                
                var titleCell = ViewModelBinder.GetViewModel<CompanyTitleCellViewModel>();
                titleCell.Init(company.Name, level, url + company.Logo);

                cellItems.Add(titleCell);

                return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }

        /// <summary>
        /// Shown in place of a booth number when the company has none.
        /// </summary>
        private static readonly string TBD = "TBD";

        /// <summary>
        /// Yields a section only when the mediator finds a map coordinate item for the company;
        /// otherwise, or on failure, it returns null and the page has no Location section.
        /// </summary>
        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddLocationSection()
        {
            try
            {
                var boothInfo = SponsorExhibitorsMediator.GetExpoMapCoordinateItemForCompany(company, "Top Corner");
                if (boothInfo != null)
                {
                    var headerViewModel = new SessionDetailsListHeaderViewModel("Location", true);
                    var cellItems = new List<BoothCellViewModel>();

                    var boothCell = ViewModelBinder.GetViewModel<BoothCellViewModel>();
                    // Booth text: a blank or whitespace booth gives TBD, booth 12 gives Booth 12;
                    // the coordinates stored on the cell are what a tap passes to the expo map.
                    boothCell.Init(string.IsNullOrWhiteSpace(company.Booth) ? TBD : "Booth " + company.Booth, string.Empty, "location_icon", boothInfo.GetValueAsCoordinates());

                    cellItems.Add(boothCell);

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the description is null, empty or whitespace, so the section is
        /// omitted.
        /// </summary>
        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddDescriptionSection()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(company.Description))
                {
                    var headerViewModel = new SessionDetailsListHeaderViewModel("Description", true);
                    var cellItems = new List<BaseDynamicListViewCellViewModel>();

                    var descCell = ViewModelBinder.GetViewModel<ExpandDescriptionCellViewModel>();
                    descCell.Init(company.Description, "CompanyDetails", true);

                    cellItems.Add(descCell);

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        /// <summary>
        /// Fetches documents linked to the company id; null or an empty list yields null. Each
        /// document becomes one resource cell whose URL is opened when the cell is tapped.
        /// </summary>
        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddDocumentsSection()
        {
            try
            {
                var docs = await ProgramMediator.GetDocumentsByObjectId(company.Id);

                if (docs != null && docs.Count > 0)
                {
                    var headerViewModel = new SessionDetailsListHeaderViewModel("Resources", true);
                    var cellItems = new List<CompanyResourcesCellViewModel>();

                    foreach (Document resource in docs)
                    {
                        var resourceCell = ViewModelBinder.GetViewModel<CompanyResourcesCellViewModel>();
                        resourceCell.Init(resource.Name, resource.DocumentType, "document_link_icon", resource.Url);

                        cellItems.Add(resourceCell);
                    }

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }

        /// <summary>
        /// Adds up to four contact cells in the fixed order web, email, phone, address, each only
        /// when its field has a value. Unlike the other builders it returns a group even when that
        /// group is empty, leaving the filtering to GetTableData.
        /// </summary>
        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddContactSection()
        {
            try
            {
                var headerViewModel = new SessionDetailsListHeaderViewModel("Contact", true);
                var cellItems = new List<IconCellViewModel>();

                if (!company.Url.IsNullOrEmpty())
                {
                    var webCell = ViewModelBinder.GetViewModel<ContactCellViewModel>();
                    webCell.Init(company.Url, string.Empty, "external_link", ContactCellType.Url);

                    cellItems.Add(webCell);
                }

                if (!company.Email.IsNullOrEmpty())
                {
                    var emailCell = ViewModelBinder.GetViewModel<ContactCellViewModel>();
                    emailCell.Init(company.Email, string.Empty, "mail_mask", ContactCellType.Email);

                    cellItems.Add(emailCell);
                }

                if (!company.Phone.IsNullOrEmpty())
                {
                    var phoneCell = ViewModelBinder.GetViewModel<ContactCellViewModel>();
                    phoneCell.Init(company.Phone, string.Empty, "phone_mask", ContactCellType.Phone);

                    cellItems.Add(phoneCell);
                }

                // Address2 and State form the second line after trimming, so a null Address2 with
                // State CA gives just CA.
                if (!company.Address1.IsNullOrEmpty())
                {
                    var addressCell = ViewModelBinder.GetViewModel<ContactCellViewModel>();
                    // Address2 and State are joined with a space, e.g. "Suite 5" and "CA" give
                    // "Suite 5 CA".
                    addressCell.Init(company.Address1, (company.Address2 + " " + company.State).Trim(), "location", ContactCellType.Address);

                    cellItems.Add(addressCell);
                }

                return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }

        /// <summary>
        /// Turns the company's categories, grouped by key, into one section per key headed by the
        /// key's name. Null or empty results and failures yield null.
        /// </summary>
        private async Task<List<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> AddAttributesSection()
        {
            try
            {
                var attributeDict = await SponsorExhibitorsMediator.GetCategoriesForCompany(company.CategoryIds);

                if (attributeDict != null && attributeDict.Count > 0)
                {
                    // Each category key becomes a section, in the dictionary's enumeration order.
                    var sections = new List<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();
                    foreach (var key in attributeDict.Keys)
                    {
                        var cellItems = new List<BaseDynamicListViewCellViewModel>();
                        var headerViewModel = new SessionDetailsListHeaderViewModel(key.Name, true);
                        var textCells = new List<TextCellViewModel>();

                        foreach (var cat in attributeDict[key])
                        {
                            var textViewModel = ViewModelBinder.GetViewModel<TextCellViewModel>();
                            textViewModel.Init(cat.Name);

                            textCells.Add(textViewModel);
                        }

                        // At most three category rows are shown directly. For example, five
                        // categories show the first three plus a more cell that carries all five
                        // text cells, while exactly three show no more cell.
                        cellItems.AddRange(textCells.Take(3));

                        if (attributeDict[key].Count > 3)
                        {
                            var moreViewModel = ViewModelBinder.GetViewModel<AttributeMoreCellViewModel>();
                            moreViewModel.Init(key.Name, textCells);

                            cellItems.Add(moreViewModel);
                        }
                        sections.Add(new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(headerViewModel, cellItems));
                    }
                    return sections;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }
    }
}
