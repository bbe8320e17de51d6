/*
 * Renders one search-criterion editor for a single entity property and turns the user's input into
 * a SearchFieldModel. The UI is built in code: a translated label, an operator drop-down, and an
 * input chosen by operator and Mapping.DataType. The choices are a chip list for In/NotIn, a
 * three-state checkbox for int columns treated as boolean, or numeric, text or date inputs, with a
 * second input for between ranges. OnParametersSet picks the operator list and calls SetValues,
 * which loads the typed fields from the incoming SearchFieldModel. GetSearchField reads those same
 * fields back into a fresh model, so the two methods mirror each other's string formats.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.ExtendedServices;
using Silver.BusinessEntities;
using Silver.Models;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Components.BusinessController.Search
{
    /// <summary>
    /// Holds one backing field per supported data type. Only the field that matches the property's
    /// DataType, or InValues for In/NotIn, is read when the model is built.
    /// </summary>
    public class SearchFieldInput : DraroMexComponentBase
    {
        /// <summary>
        /// Bound to the In/NotIn text box; AddInValue resets it to empty after a chip is accepted,
        /// so the next render clears the box.
        /// </summary>
        private string inValueTextBox { get; set; }
        /// <summary>
        /// Rebuilt on every parameter set, so it always matches the current property's DataType.
        /// </summary>
        public string[] Operators;

        [Parameter] public BaseEntityProperty BaseEntityProperty { get; set; }
        [Parameter] public SearchFieldModel SearchFieldModel { get; set; }

        /// <summary>
        /// Starts as "Contains". SetValues replaces it whenever a SearchFieldModel parameter is
        /// supplied.
        /// </summary>
        public string Operator { get; set; } = "Contains";

        private string stringValue = "";
        public string StringValue
        {
            get
            {
                return stringValue;
            }

            set
            {
                stringValue = value;
            }
        }
        private int intValue;
        public int IntValue
        {
            get
            {
                return intValue;
            }

            set
            {
                intValue = value;
            }
        }
        /// <summary>
        /// Upper bound of an int range, read and written only when the operator is between or
        /// notbetween.
        /// </summary>
        private int intValueEnd;
        /// <summary>
        /// Three states: null means no boolean filter, true maps to "1" and false maps to "0" in
        /// the model.
        /// </summary>
        private bool? boolValue;
        public bool? BoolValue
        {
            get
            {
                return boolValue;
            }

            set
            {
                boolValue = value;
            }
        }
        private double doubleValue;
        public double DoubleValue
        {
            get
            {
                return doubleValue;
            }

            set
            {
                doubleValue = value;
            }
        }
        /// <summary>
        /// Upper bound of a float range, used only for between/notbetween.
        /// </summary>
        private double doubleValueEnd;
        private DateTime dateTimeValue;
        public DateTime DateTimeValue
        {
            get
            {
                return dateTimeValue;
            }

            set
            {
                dateTimeValue = value;
            }
        }

        [Inject] private IAppState appState { get; set; }
        /// <summary>
        /// Upper bound of a date range, used only for between/notbetween.
        /// </summary>
        private DateTime dateTimeValueEnd;

        /// <summary>
        /// Chip entries for In/NotIn. Their Text values become the model's Value list, and each
        /// entry is unique after trimming.
        /// </summary>
        public List<ChipItem> InValues { get; set; } = new List<ChipItem>();

        /// <summary>
        /// Each frame uses a fixed sequence number, and the branches use distinct ranges. This lets
        /// Blazor's diff match frames across renders when the operator or the checkbox state
        /// switches which inputs appear.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "class", "col-form-label");
            // The label shows the translated property name; GetCheckBoxLabel formats the same name
            // in untranslated form.
            builder.AddContent(3, appState.Translate(BaseEntityProperty.Mapping.BaseEntityPropertyName));
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex align-items-center");
            builder.AddAttribute(7, "style", "height:2rem;");

            // Boolean-treated columns get no operator choice; GetSearchField forces "EQ" once a
            // checkbox value is set.
            if (!BaseEntityProperty.Mapping.TreatAsBoolean)
            {
                builder.OpenComponent<SfDropDownList<string, string>>(8);
                builder.AddComponentParameter(9, "Width", "16rem");
                builder.AddComponentParameter(10, "DataSource", Operators);
                builder.AddComponentParameter(11, "Value", Operator);
                // Setting Operator through an EventCallback created on this component re-renders
                // it, so picking In or between immediately swaps the inputs below.
                builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Operator = value));
                // ValueExpression together with Value and ValueChanged is the code-side form of
                // two-way binding.
                builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<string>>)(() => Operator));
                builder.CloseComponent();
            }

            // In/NotIn take priority over the data type, so any column type gets the chip list
            // instead of its typed input.
            if (Operator?.ToLower() == "in" || Operator?.ToLower() == "notin")
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "d-flex align-items-center w-100");

                builder.OpenComponent<SfTextBox>(16);
                builder.AddComponentParameter(17, "Value", inValueTextBox);
                builder.AddComponentParameter(18, "Width", "30%");
                // Each value the text box reports goes to AddInValue instead of being stored
                // directly, which turns text entry into chip creation.
                builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, AddInValue));
                builder.CloseComponent();

                builder.OpenComponent<SfChip>(21);
                builder.AddComponentParameter(22, "EnableDelete", true);
                builder.AddComponentParameter(23, "CssClass", "");
                // The chip component receives the same list instance that GetSearchField later
                // reads.
                builder.AddComponentParameter(24, "Chips", InValues);
                builder.CloseComponent();

                builder.CloseElement();
            }
            else
            {
                // Unrecognised DataType values fall to the default case and render no value input,
                // leaving only the label and operator list.
                switch (BaseEntityProperty.Mapping.DataType)
                {
                    case "int":
                        if (BaseEntityProperty.Mapping.TreatAsBoolean)
                        {
                            builder.OpenComponent<SfCheckBox<bool?>>(25);
                            builder.AddComponentParameter(26, "CssClass", "flex-grow-1");
                            // A null value shows the checkbox as indeterminate, which is how the
                            // "not set" state is displayed.
                            builder.AddComponentParameter(27, "Indeterminate", boolValue is null);
                            builder.AddComponentParameter(28, "Label", GetCheckBoxLabel());
                            builder.AddComponentParameter(29, "Checked", BoolValue);
                            builder.AddComponentParameter(30, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => BoolValue = value));
                            builder.AddComponentParameter(31, "CheckedExpression", (Expression<Func<bool?>>)(() => BoolValue));
                            builder.CloseComponent();

                            builder.OpenElement(33, "button");
                            // The clear button returns the checkbox to null, meaning no filter. It
                            // is hidden with d-none while the value is already null.
                            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => BoolValue = null));
                            builder.AddAttribute(35, "class", "btn btn-primary btn-sm " + (boolValue is null ? "d-none" : ""));
                            builder.AddMarkupContent(36, "<i class=\"fas fa-times\"></i>");
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenComponent<SfNumericTextBox<int>>(37);
                            builder.AddComponentParameter(38, "Width", "100%");
                            builder.AddComponentParameter(39, "Value", IntValue);
                            builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<int>(this, value => IntValue = value));
                            builder.AddComponentParameter(41, "ValueExpression", (Expression<Func<int>>)(() => IntValue));
                            builder.CloseComponent();
                        }

                        // Range operators add an "And" label and a second input bound to
                        // intValueEnd. The same pattern repeats for float and datetime.
                        if (Operator?.ToLower() == "between" || Operator?.ToLower() == "notbetween")
                        {
                            builder.OpenElement(42, "span");
                            builder.AddAttribute(43, "class", "mx-3");
                            builder.AddContent(44, appState.Translate("And"));
                            builder.CloseElement();

                            builder.OpenComponent<SfNumericTextBox<int>>(46);
                            builder.AddComponentParameter(47, "Width", "100%");
                            builder.AddComponentParameter(48, "Value", intValueEnd);
                            builder.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<int>(this, value => intValueEnd = value));
                            builder.AddComponentParameter(50, "ValueExpression", (Expression<Func<int>>)(() => intValueEnd));
                            builder.CloseComponent();
                        }
                        break;
                    case "float":
                        builder.OpenComponent<SfNumericTextBox<double>>(51);
                        builder.AddComponentParameter(52, "Width", "100%");
                        builder.AddComponentParameter(53, "Value", DoubleValue);
                        builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<double>(this, value => DoubleValue = value));
                        builder.AddComponentParameter(55, "ValueExpression", (Expression<Func<double>>)(() => DoubleValue));
                        builder.CloseComponent();

                        if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                        {
                            builder.OpenElement(56, "span");
                            builder.AddAttribute(57, "class", "mx-3");
                            builder.AddContent(58, appState.Translate("And"));
                            builder.CloseElement();

                            builder.OpenComponent<SfNumericTextBox<double>>(60);
                            builder.AddComponentParameter(61, "Width", "100%");
                            builder.AddComponentParameter(62, "Value", doubleValueEnd);
                            builder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<double>(this, value => doubleValueEnd = value));
                            builder.AddComponentParameter(64, "ValueExpression", (Expression<Func<double>>)(() => doubleValueEnd));
                            builder.CloseComponent();
                        }
                        break;
                    case "string":
                        builder.OpenComponent<SfTextBox>(65);
                        builder.AddComponentParameter(66, "Width", "100%");
                        builder.AddComponentParameter(67, "Value", StringValue);
                        builder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => StringValue = value));
                        builder.AddComponentParameter(69, "ValueExpression", (Expression<Func<string>>)(() => StringValue));
                        builder.CloseComponent();
                        break;
                    case "datetime":
                        builder.OpenComponent<SfDatePicker<DateTime>>(70);
                        builder.AddComponentParameter(71, "Width", "100%");
                        builder.AddComponentParameter(72, "Value", DateTimeValue);
                        builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateTimeValue = value));
                        builder.AddComponentParameter(74, "ValueExpression", (Expression<Func<DateTime>>)(() => DateTimeValue));
                        builder.CloseComponent();

                        if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                        {
                            builder.OpenElement(75, "span");
                            builder.AddAttribute(76, "class", "mx-3");
                            builder.AddContent(77, appState.Translate("And"));
                            builder.CloseElement();

                            builder.OpenComponent<SfDatePicker<DateTime>>(79);
                            builder.AddComponentParameter(80, "Width", "100%");
                            builder.AddComponentParameter(81, "Value", dateTimeValueEnd);
                            builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => dateTimeValueEnd = value));
                            builder.AddComponentParameter(83, "ValueExpression", (Expression<Func<DateTime>>)(() => dateTimeValueEnd));
                            builder.CloseComponent();
                        }
                        break;
                    default:
                        break;
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Example: with the value true on a property named Active, the translated "Include {0}"
        /// format gets Active substituted for {0}. A null value returns the translated "Not set"
        /// instead.
        /// </summary>
        public string GetCheckBoxLabel()
        {
            if (boolValue is null)
            {
                return appState.Translate("Not set");
            }
            else if (boolValue.Value)
            {
                return
                    string.Format(appState.Translate("Include {0}"), BaseEntityProperty.Mapping.BaseEntityPropertyName);
            }
            else
            {
                return
                    string.Format(appState.Translate("Exclude {0}"), BaseEntityProperty.Mapping.BaseEntityPropertyName);
            }
        }
        /// <summary>
        /// Called by Blazor each time the parent supplies parameters. Because it calls SetValues, a
        /// parent re-render with a non-null SearchFieldModel reloads the fields from that model.
        /// </summary>
        protected override void OnParametersSet()
        {
            // String columns are the only type whose list omits between and NotBetween, since the
            // string input has no second field.
            if (BaseEntityProperty.Mapping.DataType == "string")
            {
                Operators = new string[] { "Contains", "STARTSWITH", "ENDSWITH", "EQ", "NE", "In", "NotIn" };
            }
            else
            {
                Operators = new string[] { "Contains", "STARTSWITH", "ENDSWITH", "EQ", "NE", "In", "NotIn", "between", "NotBetween" };
            }
            SetValues();
        }
        /// <summary>
        /// Replaces the SearchFieldModel property with a new model from the property, then fills
        /// Operator and Value. For int, float and datetime it fills Value only when the input
        /// differs from zero or default, so a zero or default entry leaves whatever
        /// GetSearchFieldModel set.
        /// </summary>
        public SearchFieldModel GetSearchField()
        {
            SearchFieldModel = BaseEntityProperty.GetSearchFieldModel();

            SearchFieldModel.Operator = Operator;

            if (Operator.ToLower() == "in" || Operator.ToLower() == "notin")
            {
                // For In/NotIn the Value is a list of chip texts rather than a single string.
                SearchFieldModel.Value = InValues.Select(x => x.Text).ToList();
            }
            else
            {
                switch (BaseEntityProperty.Mapping.DataType)
                {
                    case "int":
                        if (BaseEntityProperty.Mapping.TreatAsBoolean)
                        {
                            if (BoolValue is not null)
                            {
                                // A set checkbox becomes "1" or "0" with operator "EQ", the pair
                                // SetValues decodes back. A null checkbox leaves Value untouched
                                // and keeps the current Operator.
                                SearchFieldModel.Value = BoolValue == true ? "1" : "0";
                                SearchFieldModel.Operator = "EQ";
                            }
                        }
                        else if(IntValue != 0)
                        {
                            SearchFieldModel.Value = IntValue.ToString();
                            if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                            {
                                SearchFieldModel.ValueEnd = intValueEnd.ToString();
                            }
                        }

                        break;
                    case "float":
                        if (DoubleValue != 0)
                        {
                            // double.ToString with no format uses the current culture, and
                            // SetValues parses with the same culture, so the round trip holds
                            // within one culture.
                            SearchFieldModel.Value = DoubleValue.ToString();
                            if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                            {
                                SearchFieldModel.ValueEnd = doubleValueEnd.ToString();
                            }
                        }

                        break;
                    case "string":
                        // Strings are copied unconditionally, so an empty text box produces an
                        // empty Value.
                        SearchFieldModel.Value = StringValue;
                        break;
                    case "datetime":
                        // DateTime's default value, the unset state of the picker field, is
                        // treated as no value.
                        if (DateTimeValue != default)
                        {
                            SearchFieldModel.Value = DateTimeValue.ToString();
                            if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                            {
                                SearchFieldModel.ValueEnd = dateTimeValueEnd.ToString();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return SearchFieldModel;
        }
        /// <summary>
        /// Copies the model into the typed fields and Operator. It does nothing when no model is
        /// supplied, and fields not touched by the current branch keep their earlier values.
        /// </summary>
        public void SetValues()
        {
            if (SearchFieldModel != null)
            {
                Operator = SearchFieldModel.Operator;

                // The chip branch applies only when the stored Value is enumerable, which matches
                // the list GetSearchField writes. Otherwise the per-type parsing below runs even
                // for In/NotIn.
                if ((Operator.ToLower() == "in" || Operator.ToLower() == "notin") && SearchFieldModel.Value is System.Collections.IEnumerable values)
                {
                    // The list is replaced rather than cleared, so chips from an earlier model do
                    // not carry over.
                    InValues = new List<ChipItem>();

                    foreach (var item in values)
                    {
                        InValues.Add(new ChipItem { Text = item.ToString() });
                    }
                }
                else
                {
                    switch (BaseEntityProperty.Mapping.DataType)
                    {
                        case "int":
                            if (BaseEntityProperty.Mapping.TreatAsBoolean)
                            {
                                // Any value other than "1" or "0", including a missing one, maps
                                // to null, which is the "not set" state.
                                BoolValue = SearchFieldModel.Value?.ToString() switch { "1" => true, "0" => false, _ => null };
                            }
                            else
                            {

                                // If the text does not parse, the previous intValue is kept rather
                                // than reset to zero.
                                if (int.TryParse(SearchFieldModel.Value.ToString(), out int intValue))
                                {
                                    this.intValue = intValue;
                                }

                                Operator = SearchFieldModel.Operator;
                                if (SearchFieldModel.Operator.ToLower() == "between" || SearchFieldModel.Operator.ToLower() == "notbetween")
                                {
                                    // The end value is parsed only for range operators. A failed
                                    // parse keeps the previous upper bound.
                                    if (int.TryParse(SearchFieldModel.ValueEnd, out int intValueEnd))
                                    {
                                        this.intValueEnd = intValueEnd;
                                    }
                                }
                            }

                            break;
                        case "float":
                            // As with int, a parse failure leaves DoubleValue unchanged.
                            if (double.TryParse(SearchFieldModel.Value.ToString(), out double doubleValue))
                            {
                                this.DoubleValue = doubleValue;
                            }

                            Operator = SearchFieldModel.Operator;
                            if (SearchFieldModel.Operator.ToLower() == "between" || SearchFieldModel.Operator.ToLower() == "notbetween")
                            {
                                if (double.TryParse(SearchFieldModel.ValueEnd, out double doubleValueEnd))
                                {
                                    this.doubleValueEnd = doubleValueEnd;
                                }
                            }

                            break;
                        case "string":
                            StringValue = SearchFieldModel.Value.ToString();
                            break;
                        case "datetime":
                            {
                                // The start date is parsed from the model's Value text, and for
                                // range operators the end date is parsed from ValueEnd.
                                DateTimeValue = DateTime.Parse(SearchFieldModel.Value.ToString());
                                if (Operator.ToLower() == "between" || Operator.ToLower() == "notbetween")
                                {
                                    dateTimeValueEnd = DateTime.Parse(SearchFieldModel.ValueEnd);
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// The value is trimmed before the duplicate check and before storing, so " A " is ignored
        /// when "A" already exists. The text box is cleared only when a chip is added; a duplicate
        /// stays in the box. Whitespace-only input trims to an empty string and is added as a chip
        /// the first time.
        /// </summary>
        private void AddInValue(string value)
        {
            if (!InValues.Any(x => x.Text == value.Trim()))
            {
                InValues.Add(new ChipItem() { Text = value.Trim() });
                inValueTextBox = string.Empty;
            }
        }
    }
}
