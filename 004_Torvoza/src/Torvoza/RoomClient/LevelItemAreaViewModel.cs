/*
 * Abstract base view model that holds one level's area figures (BIM, designed, programmed,
 * function-planner) and its room counts, and exposes them as bindable properties that raise change
 * notifications through ViewModelBase. Ratios and differences are not stored but computed on each
 * read from the stored values, so the designed area setters also re-announce the dependent
 * properties that read them. Setting selection always forwards to the owning main area view model.
 * A Color edit sets the changed flag, and Save and Reload do nothing here so subclasses can
 * override them.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;
using System;
using System.Drawing;
using System.Windows;

namespace Torvoza.RoomClient
{
    public abstract class LevelItemAreaViewModel : ViewModelBase
    {
        protected static int FONT_SIZE_DEFAULT = 10;
        protected static int FONT_SIZE_MAX = 12;

        /// <summary>
        /// Owner called on every IsSelected set; the constructor stores it as passed, so it must be
        /// non-null before selection is changed.
        /// </summary>
        protected IMainAreaViewModel oMainAreaVM;

        /// <summary>
        /// Cleared by the constructor and set here only by the Color setter when the value actually
        /// differs.
        /// </summary>
        protected bool lHasChanged;
        protected bool lIsSelected;
        protected int nFontSize;
        protected int nIfcSpaceCount;
        protected int nRoomCount;
        protected int nStdRoomCount;

        protected FontWeight oFontWeight;

        protected decimal nBimArea;
        protected decimal nDesignedGrossArea;
        protected decimal nDesignedNetArea;
        protected decimal nFunctionPlannerGrossArea;
        protected decimal nProgrammedGrossArea;
        protected decimal nProgrammedGrossNetFactor;
        protected decimal nProgrammedNetArea;

        public abstract LevelItem Level { get; }

        public abstract string Label { get; }

        /// <summary>
        /// Opaque white in #AARRGGBB form, which GetSystemDrawingColor can parse.
        /// </summary>
        protected string cColor = "#FFFFFFFF";
        public LevelItemAreaViewModel(IMainAreaViewModel oMainAreaVM)
        {
            this.oMainAreaVM = oMainAreaVM;
            this.lHasChanged = false;
        }

        /// <summary>
        /// Parses the current Color string with System.Drawing.ColorConverter, so Color must hold
        /// text that converter accepts, such as "#FFFFFFFF", or the conversion throws.
        /// </summary>
        public virtual System.Drawing.Color GetSystemDrawingColor()
        {
            System.Drawing.ColorConverter oConverter = new System.Drawing.ColorConverter();
            System.Drawing.Color oColor = (System.Drawing.Color)oConverter.ConvertFromString(this.Color);
            return oColor;
        }

        public virtual string Color
        {
            get
            {
                return cColor;
            }
            set
            {
                // Case-insensitive compare, so changing "#FFFFFFFF" to "#ffffffff" counts as
                // equal: nothing is stored, flagged or announced.
                if (string.Compare(cColor, value, true) != 0)
                {
                    cColor = value;
                    lHasChanged = true;
                    OnPropertyChanged(nameof(Color));
                }
            }
        }

        public virtual void Save()
        {
            //nop
        }

        public virtual int FontSize
        {
            get
            {
                return nFontSize;
            }
        }

        public virtual FontWeight FontWeight
        {
            get
            {
                return oFontWeight;
            }
        }

        public virtual bool IsSelected
        {
            get
            {
                return lIsSelected;
            }
            set
            {
                // Unlike Color, no equality check: every set notifies and calls the owner, even
                // when the value is unchanged.
                lIsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // Called after this item's own notification, so when the owner reacts, this item's
                // IsSelected already reads the new value.
                oMainAreaVM.HandleSelectedLevelItemsChanged();
            }
        }

        public virtual bool HasChanged
        {
            get
            {
                return lHasChanged;
            }
        }

        public virtual int IfcSpaceCount
        {
            get
            {
                return nIfcSpaceCount;
            }

            // Unlike the other count setters, this one raises no property change.
            set
            {
                nIfcSpaceCount = value;
            }
        }

        public virtual decimal ProgrammedGrossNetFactor
        {
            get
            {
                return nProgrammedGrossNetFactor;
            }
        }

        public virtual int RoomCount
        {
            get
            {
                return nRoomCount;
            }
            set
            {
                nRoomCount = value;
                OnPropertyChanged(nameof(RoomCount));
            }
        }

        public virtual decimal FunctionPlannerGrossArea
        {
            get
            {
                return nFunctionPlannerGrossArea;
            }
        }

        public virtual int StandardRoomCount
        {
            get
            {
                return nStdRoomCount;
            }
            set
            {
                nStdRoomCount = value;
                OnPropertyChanged(nameof(StandardRoomCount));
            }
        }

        public virtual decimal BimArea
        {
            get
            {
                return nBimArea;
            }
            set
            {
                nBimArea = value;
                OnPropertyChanged(nameof(BimArea));
            }
        }

        public virtual decimal DesignedGrossArea
        {
            get
            {
                return nDesignedGrossArea;
            }
            set
            {
                nDesignedGrossArea = value;
                OnPropertyChanged(nameof(DesignedGrossArea));
                // DesignedGrossNetFactor and the gross difference both read DesignedGrossArea, so
                // they are re-announced for bound views to refresh.
                OnPropertyChanged(nameof(DesignedGrossNetFactor));
                OnPropertyChanged(nameof(DiffDesignedGrossProgrammedGrossArea));
            }
        }

        public virtual decimal DesignedGrossNetFactor
        {
            get
            {
                // A zero net area yields a factor of 0 instead of a DivideByZeroException.
                if (DesignedNetArea == 0)
                {
                    return 0;
                }
                else
                {
                    // E.g. gross 125 over net 100 gives 1.25; Math.Round on decimal rounds
                    // midpoints to even, so 1.245 becomes 1.24 and 1.255 becomes 1.26.
                    return Math.Round(DesignedGrossArea / DesignedNetArea, 2);
                }
            }
        }

        public virtual decimal FunctionPlannerNetArea
        {
            get
            {
                // No backing field exists, so this base always reports zero; subclasses can
                // override it.
                decimal nFunctionPlannerNetArea = 0;
                return nFunctionPlannerNetArea;
            }
        }

        public virtual decimal DesignedNetArea
        {
            get
            {
                return nDesignedNetArea;
            }
            set
            {
                nDesignedNetArea = value;
                OnPropertyChanged(nameof(DesignedNetArea));
                // The net difference reads DesignedNetArea, so it is re-announced here.
                OnPropertyChanged(nameof(DiffDesignedNetProgrammedNetArea));
            }
        }

        public virtual decimal DiffBimProgrammedNetArea
        {
            get
            {
                // Positive means the BIM area exceeds the programmed net area, e.g. 110 − 100 =
                // 10.
                return BimArea - ProgrammedNetArea;
            }
        }

        public virtual decimal DiffDesignedGrossProgrammedGrossArea
        {
            get
            {
                // Computed on read from the two stored gross values, e.g. designed 500 −
                // programmed 480 = 20.
                return DesignedGrossArea - ProgrammedGrossArea;
            }
        }

        public virtual decimal DiffDesignedNetProgrammedNetArea
        {
            get
            {
                return DesignedNetArea - ProgrammedNetArea;
            }
        }

        public virtual decimal FunctionPlannerGrossNetFactor
        {
            get
            {
                // Divides planner gross by programmed net, not by FunctionPlannerNetArea; a zero
                // programmed net returns 0, as in DesignedGrossNetFactor.
                if (ProgrammedNetArea == 0)
                {
                    return 0;
                }
                else
                {
                    return Math.Round(FunctionPlannerGrossArea / ProgrammedNetArea, 2);
                }
            }
        }

        public virtual decimal ProgrammedGrossArea
        {
            get
            {
                return nProgrammedGrossArea;
            }
            set
            {
                nProgrammedGrossArea = value;
                OnPropertyChanged(nameof(ProgrammedGrossArea));
            }
        }

        public virtual decimal ProgrammedNetArea
        {
            get
            {
                return nProgrammedNetArea;
            }
            set
            {
                nProgrammedNetArea = value;
                OnPropertyChanged(nameof(ProgrammedNetArea));
            }
        }

        /// <summary>
        /// Empty in this base; subclasses override it to refresh their figures.
        /// </summary>
        public virtual void Reload()
        {
            //nop
        }
    }
}
