/*
 * Scrollable titled list of index items. New items come from an injected factory, are parented
 * under ScrollContent, and are tracked in a list. Vertical scrolling is switched on only when the
 * item count exceeds Height.
 */
using System.Collections.Generic;
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class IndexPresenter : Presenter, IIndexPresenter
	{
		[Zenject.Inject]
		private global::Galdelio.Assets.Code.Galdelio.UI.Interfaces.IPresenterFactory<IIndexItemPresenter> _indexPresenterFactory;

		/// <summary>
		/// Default number of items that fit without scrolling. Height starts at this value and can
		/// be changed.
		/// </summary>
		private const int DEFAULT_INDEX_HEIGHT = 5;

		public int Height { get; set; }

		public HyperText Title;
		public GameObject ScrollView;
		public Transform ScrollContent;
		private readonly List<IIndexItemPresenter> _indexItemPresenters;

		public List<IIndexItemPresenter> IndexItemPresenters
		{
			get { return _indexItemPresenters; }
		}

		public IndexPresenter()
		{
			_indexItemPresenters = new List<IIndexItemPresenter>();
			Height = DEFAULT_INDEX_HEIGHT;
		}

		public void SetTitle( string title )
		{
			Title.text = title;
		}

		/// <summary>
		/// Example: with Height 5, a sixth item enables vertical scrolling. Hidden items are
		/// counted too.
		/// </summary>
		public void UpdateScroll()
		{
			ScrollView.GetComponent<ScrollRect>().vertical = IndexItemPresenters.Count > Height;
		}

		/// <summary>
		/// Sets the order and label, subscribes the action to every click, registers the item and
		/// updates scrolling. Visibility is applied last.
		/// </summary>
		public IIndexItemPresenter AddItem( int order, string text, System.Action action, bool hidden )
		{
			//create
			IIndexItemPresenter indexItemPresenter = _indexPresenterFactory.Create( ScrollContent, string.Empty );
			//update
			indexItemPresenter.Order = order;
			indexItemPresenter.Text = text;
			indexItemPresenter.WhenClicked.Subscribe( x =>
			{
				action.Invoke();
			} );

			IndexItemPresenters.Add( indexItemPresenter );
			UpdateScroll();

			indexItemPresenter.Hidden = hidden;

			return indexItemPresenter;
		}

		/// <summary>
		/// Destroys the whole GameObject, so the items under ScrollContent go with it.
		/// </summary>
		public override void Dispose()
		{
			Destroy( this.gameObject );
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/Index"; }
		}
	}
}
