/*
 * Holds one evaluation score for one offered article on one criterion, stored in the
 * evaluation_matrix table. Load always returns false, so records are built from values passed to a
 * constructor. Save picks an insert, delete or update from the DBRecord flags lNew, lDeleted and
 * lHasChanged. A record whose value and comment are both empty counts as deleted. Sum gives the
 * weighted score, value times weight.
 */
using Torvoza.Galtenix.Library;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class EvaluationMatrixRecord : DBRecord
	{
		/// <summary>
		/// The evaluation of the offered article (NIL for a criterion not yet tied to one) on the
		/// criterion cCriteria (the record's name), with its weight, value and comment.
		/// </summary>
		public EvaluationMatrixRecord(__Usual uOfferedArticle, __Usual cCriteria, __VOFloat nWeight, __VOFloat nValue, string cComment, Project oProject) : base(0, oProject)
		{
			this.oOfferedArticle = (OfferedArticle)__Usual.ToObject(uOfferedArticle);
			// The criterion text becomes the record name, which also serves as the criterion key
			// in every SQL statement here.
			this.cName = global::Library.Functions.FromDBToString(cCriteria);
			this.nWeight = nWeight;
			this.nValue = nValue;
			this.cComment = cComment;
		}

		public EvaluationMatrixRecord(OfferedArticle oOfferedArticle, __Usual cCriteria, __VOFloat nWeight, __VOFloat nValue, string cComment, Project oProject)
			: this(new __Usual((object)oOfferedArticle), cCriteria, nWeight, nValue, cComment, oProject)
		{
		}

		protected __VOFloat nWeight;
		protected OfferedArticle oOfferedArticle;
		protected string cComment;
		protected __VOFloat nValue;

		public virtual string Comment
		{
			get
			{
				return this.cComment;
			}
			set
			{
				// The change flag is set only when the text really differs, so Save skips
				// unchanged comments.
				if ((!(global::Library.Functions.StrEquals(this.cComment, value))))
				{
					this.cComment = value;
					this.lHasChanged = true;
				}
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return this.oOfferedArticle;
			}
		}

		public virtual __VOFloat Sum
		{
			get
			{
				// Uses the raw value, not the formatted Value; value 3 with weight 0.5 gives 1.5.
				return this.nValue * this.nWeight;
			}
		}

		public override bool Save()
		{
			// Empty value and comment means deletion: an existing row is deleted, a new record is
			// not inserted.
			if ((Functions.Empty((this.nValue))) && (Functions.Empty((this.cComment))))
			{
				this.lDeleted = true;
			}
			SQLQuery oQuery;
			if ((this.lNew))
			{
				// A new record that is still empty writes nothing and stays new.
				if (((!(Functions.Empty((this.nValue)))) || (!(Functions.Empty((this.cComment))))))
				{
					oQuery = (new SQLQuery(this.oProject.Connection, "INSERT INTO evaluation_matrix (offered_article, article_id, tender_id, criteria, value, comment) VALUES (?,?,?,?,?,?)", new __Array(new __Usual[]
								{
									this.oOfferedArticle.ID,
									this.oOfferedArticle.ArticleId,
									this.oOfferedArticle.TenderId,
									this.cName,
									this.nValue,
									this.cComment
								}), false));
					if (!(oQuery.Success))
					{
						oQuery.Close();
						return false;
					}
					this.lNew = false;
					this.lDeleted = false;
					oQuery.Close();
				}
			}
			else if ((this.lDeleted))
			{
				oQuery = (new SQLQuery(this.oProject.Connection, "DELETE FROM evaluation_matrix WHERE offered_article=? AND criteria=?", new __Array(new __Usual[]
							{
								this.oOfferedArticle.ID,
								this.cName
							}), false));
				if (!(oQuery.Success))
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				// After a delete the record counts as new again, so a later non-empty value
				// inserts a fresh row.
				this.lNew = true;
				this.lDeleted = false;
			}
			else if ((this.lHasChanged))
			{
				// Rows are found by offered article id and criterion; the weight is not part of
				// the update.
				oQuery = (new SQLQuery(this.oProject.Connection, "UPDATE evaluation_matrix SET value=?, comment=? WHERE offered_article=? AND criteria=?", new __Array(new __Usual[]
							{
								this.nValue,
								this.cComment,
								this.oOfferedArticle.ID,
								this.cName
							}), false));
				if (!(oQuery.Success))
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			}
			// Reached only when no statement failed; a failure returns false and keeps lHasChanged
			// set.
			this.lHasChanged = false;
			return true;
		}

		public virtual __VOFloat Value
		{
			get
			{
				// Returned with a decimals argument of 1, while Sum and the setter's comparison
				// use the stored value.
				return Functions.FloatFormat(this.nValue, -1, 1);
			}
			set
			{
				if (value != this.nValue)
				{
					this.lHasChanged = true;
					this.nValue = value;
				}
			}
		}

		public virtual __VOFloat Weight
		{
			get
			{
				return this.nWeight;
			}
		}
	}
}
