/*
 * Static helpers that walk the configuration tree of NodeConfig objects. They find an ancestor of
 * a given type by following ParentNode links upward, and collect ResourceParameter leaves under
 * places, resources and groups by following child collections downward. They also gather every
 * node a set of parameters depends on, and run callbacks or filters over subtrees.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BDConfigTepl;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;

using Logging;

namespace Utils
{
	public static class Navigator
	{
		/// <summary>
		/// Sorts the array in place, then cuts it into runs of elements that compare equal to the
		/// first element of their run. For example, ints 3,1,3,2 sort to 1,2,3,3 and give
		/// [1],[2],[3,3]. An empty array gives an empty result. The first element is compared with
		/// itself, so no empty group is emitted at the start.
		/// </summary>
		public static ArrayList[] SplitArray (Array array, IComparer compare)
		{
			Array.Sort (array, compare);

			List<ArrayList>	ary	= new List<ArrayList>();
			if (array.Length <= 0)
			{
				return	ary.ToArray();
			}

			ArrayList	al		= new ArrayList();
			object		pr;
			object		cr		= array.GetValue(0);

			for (int i = 0; i < array.Length; i++)
			{
				pr	= array.GetValue(i);
				
				if (compare.Compare(pr, cr) != 0)
				{
					ary.Add(al);
					al	= new ArrayList();
					cr	= pr;
				}
				al.Add(pr);
			}
			ary.Add(al);
			return	ary.ToArray();
		}

		public	static	BDNode	FindBDNode(NodeConfig nc)
		{
			NodeConfig	current	=	nc;
			// Returns null when the walk passes the root, or when the BD-typed node is not a
			// BDNode.
			while (	current != null &&
					current.NodeType	!= NodeConfig.TypeNodeConfig.BD)
			{
				current	=	current.ParentNode;
			}
			return	current as BDNode;
		}

		public	static	Nodes	FindNodes(NodeConfig nc)
		{
			// Same upward walk to the Places node, but without a null check. Any exception,
			// including one from stepping past the root, is caught and gives null.
			try
			{
				NodeConfig	current	=	nc;
				while (	current.NodeType	!= NodeConfig.TypeNodeConfig.Places)
				{
					current	=	current.ParentNode;
				}
				return	current as	Nodes;
			}
			catch
			{
				return	null;	
			}
		}

		public	static	DictionariesNode	FindDictonarys(NodeConfig nc)
		{
			Logger.Debug("Поиск структуры по узлу конфигурации");
			// A BD ancestor's dictionaries take precedence over those of a Places ancestor.
			BDNode	bd	=	FindBDNode(nc);
			if (bd != null)
			{
				Logger.Debug("Найдена структура БД");
				return	bd.Dictionaries;
			}
			Nodes	nodes	=	FindNodes(nc);
			if (nodes != null)
			{
				Logger.Debug("Найдена структура хранения конфигурации");
				return	nodes.Dictionaries;
			}
			return	null;
		}

		//	Получить реальные узлы конфигурации из параметров
		public	static	NodeConfig[]	GetRealitNodes(ResourceParameter[] ps)
		{
			// Builds a duplicate-free list that holds each parameter with its group, its resource
			// and their ancestors, up to but excluding the Places node. For measured parameters it
			// also adds the device, its connection config, the connection, and the parent
			// connection or USPD with its chain of places. List.Contains is a linear search, so
			// the cost grows with the square of the list length.
			List<NodeConfig>	nodes	=	new List<NodeConfig>();

			foreach (ResourceParameter r in ps)
			{
				nodes.Add(r);

				if (!nodes.Contains(r.ParentResourceGroup))
				{
					nodes.Add(r.ParentResourceGroup);
				}

				if (!nodes.Contains(r.ParentResourceGroup.ParentResource))
				{
					nodes.Add(r.ParentResourceGroup.ParentResource);
				}

				NodeConfig	ncurrent	=	r.ParentResourceGroup.ParentResource.ParentNode;
				while (ncurrent.NodeType != NodeConfig.TypeNodeConfig.Places)
				{
					if (!nodes.Contains(ncurrent))
					{
						nodes.Add(ncurrent);
					}
					ncurrent	=	ncurrent.ParentNode;
				}

				//	измерения
				if (r.PointNod != null && r.PointNod.Deviceparametr != null)
				{
					DeviceNode	node = r.PointNod.Deviceparametr.Device;

					// If the device is already listed, the chain above it was added together with
					// it and is skipped.
					if (!nodes.Contains(node))
					{
						nodes.Add(node);

						ConnectConfigNode	devconf	=	node.ParentConfigNode;

						if (!nodes.Contains(devconf))
						{
							nodes.Add(devconf);

							ConnectNode	con	=	devconf.ParentConnect;

							if (!nodes.Contains(con))
							{
								nodes.Add(con);

								Node	ParrentNodeConPlc	=	null;

								if (con.ParentConnects != null)
								{								
									if (nodes.Contains(con.ParentConnects))
									{
										// continue moves on to the next parameter, not merely out
										// of this branch.
										continue;
									}

									nodes.Add(con.ParentConnects);

									ParrentNodeConPlc	=	con.ParentConnects.ParentPlaceNode;
								}
								
								// When both ParentConnects and USPD are set, both are added and
								// the USPD's place replaces the parent connection's place.
								if (con.USPD != null)
								{							
									if (nodes.Contains(con.USPD))
									{
										continue;
									}

									nodes.Add(con.USPD);

									ParrentNodeConPlc	=	con.USPD.ParentPlaceNode;
								}								

								if (!nodes.Contains(ParrentNodeConPlc))
								{
									nodes.Add(ParrentNodeConPlc);
									NodeConfig	plcNode	=	ParrentNodeConPlc;
									// Climbs from the place to the node just below Places,
									// stopping at the first node already listed, because its
									// ancestors were added with it.
									while (plcNode.ParentNode.NodeType != NodeConfig.TypeNodeConfig.Places)
									{
										plcNode	=	plcNode.ParentNode;
										if (nodes.Contains(plcNode))
										{
											break;
										}
										nodes.Add(plcNode);
									}
								}
							}
						}
					}
				}
			}
			return	nodes.ToArray();
		}

		public	static	ResourceParameter[]	GetResourceParamFromObjects(NodeConfig.TypeNodeConfig nodeType, NodeConfig[] objects)
		{
			List<ResourceParameter>	parms	=	new List<ResourceParameter>();

			// Each element is cast to the type of its case, so every object must match nodeType or
			// the loop throws InvalidCastException. The Place case collects only that place's own
			// resources and not those of child places.
			switch (nodeType)
			{
			case NodeConfig.TypeNodeConfig.Place:
				foreach (Node nc in objects)
				{
					foreach (Resource r in nc.Resource)
					{
						foreach (ResourceGroup g in r.GroupParametrs)
						{
							foreach (ResourceParameter p in g.ChildNod)
							{
								parms.Add(p);
							}
						}
					}
				}
				break;

			case NodeConfig.TypeNodeConfig.Resourse:
				foreach (Resource r in objects)
				{
					foreach (ResourceGroup g in r.GroupParametrs)
					{
						foreach (ResourceParameter p in g.ChildNod)
						{
							parms.Add(p);
						}
					}
				}
				break;

			case NodeConfig.TypeNodeConfig.GroupParametrRes:
				foreach (ResourceGroup g in objects)
				{
					foreach (ResourceParameter p in g.ChildNod)
					{
						parms.Add(p);
					}
				}
				break;

			case NodeConfig.TypeNodeConfig.ParametrRes:
				foreach (ResourceParameter p in objects)
				{
					parms.Add(p);
				}
				break;

			default:
				throw new ArgumentOutOfRangeException("Попытка добавит несовместимый узел");
			}

			return	parms.ToArray();
		}

		public	static	ResourceParameter[]	GetResParamFromPlace(Node plc, bool recursed)
		{
			List<ResourceParameter>	pr	=	new List<ResourceParameter>();

			foreach (Resource r in plc.Resource)
			{
				foreach (ResourceGroup g in r.GroupParametrs)
				{
					foreach (ResourceParameter p in g.ChildNod)
					{
						pr.Add(p);
					}
				}
			}
			// Depth-first: the place's own parameters come first, then each child's parameters in
			// child order.
			if (recursed)
			{
				foreach (	Node n in plc.ChildNodes)
				{
					ResourceParameter[]	ps	=	GetResParamFromPlace(n, true);
					pr.AddRange(ps);
				}
			}
			return	pr.ToArray();
		}

		public	static	ResourceParameter[]	GetResParamFromResourse(Resource res)
		{
			List<ResourceParameter>	pr	=	new List<ResourceParameter>();

			foreach (ResourceGroup g in res.GroupParametrs)
			{
				foreach (ResourceParameter p in g.ChildNod)
				{
					pr.Add(p);
				}
			}
			return	pr.ToArray();
		}

		public	static	NodeConfig[] FindNodeConfType(NodeConfig ncCurr, NodeConfig.TypeNodeConfig typnode)
		{
			List<NodeConfig>	ncfs	=	new List<NodeConfig>();
			// Returns matching descendants in pre-order and never includes ncCurr itself.
			foreach (NodeConfig nc in ncCurr.ChildNod)
			{
				if (nc.NodeType == typnode)
				{
					ncfs.Add(nc);
				}
				ncfs.AddRange(FindNodeConfType(nc, typnode));

			}
			return	ncfs.ToArray();
		}

		//	Возвращает задания параметра
		public	static	TaskParametr[] GetTasksParametr(Node plc, bool recursed)
		{
			ResourceParameter[]	ps	=	GetResParamFromPlace(plc, recursed);
			TaskParametr[]		ts	=	new TaskParametr[ps.Length];

			// Yields one entry per parameter, in the same order as GetResParamFromPlace.
			for (int i = 0; i < ts.Length; i++)
			{
				ts[i]	=	ps[i].ParametrTasks;
			}
			return	ts;
		}

		public	static	bool ReqursiveLoop(NodeConfig node, Func<NodeConfig, bool> callback)
		{
			// Visits nodes in pre-order. A false from the callback stops the whole traversal and
			// returns false up every level.
			if (!callback(node))
			{
				return	false;
			}
			foreach (NodeConfig child in node.ChildNod)
			{
				if (!ReqursiveLoop(child, callback))
				{
					return	false;
				}
			}
			return	true;
		}

		public	static	void ReqursiveLoopFix(NodeConfig node, Func<NodeConfig, bool> callback)
		{
			// Here a false only prunes that node's subtree, and siblings are still visited.
			if (!callback(node))
			{
				return;
			}
			foreach (NodeConfig child in node.ChildNod)
			{
				ReqursiveLoopFix(child, callback);
			}
		}

		public	static	void ReqursiveLoopFix(NodeConfig node, Action<NodeConfig> callback)
		{
			// Adapts an Action to a callback that always continues, so every node in the subtree
			// is visited.
			ReqursiveLoopFix(node, (c) =>
				{
					callback(c);
					return true;
				});
		}

		public	static	void ReqursiveLoop(NodeConfig node, Action<NodeConfig> callback)
		{
			ReqursiveLoop(node, (c) =>
				{
					callback(c);
					return true;
				});
		}

		//	Рекурсивно отфильтровать дочерние узлы
		public static void ReqursiveFilter(	NodeConfig node,
											Func<NodeConfig, bool> filter,
											Func<NodeConfig, bool> hit,
											IEnumerable<NodeConfig.TypeNodeConfig> allowTypes = null)
		{
			// Children are visited from the last index to the first. The node passed in is never
			// tested itself.
			for (int litter = node.ChildNod.Length - 1; litter >= 0; litter--)
			{
				NodeConfig	child	= node.GetChildFast(litter);

				// A null allowTypes lets every type through. A child of a disallowed type is
				// skipped together with its whole subtree.
				if (allowTypes != null)
				{
					bool	next	= true;
					foreach (NodeConfig.TypeNodeConfig typ in allowTypes)
					{
						if (typ == child.NodeType)
						{
							next	= false;
							break;
						}
					}
					if (next)
					{
						continue;
					}
				}

				// Recurses into a child when filter rejects it or hit returns true. hit is called
				// only for children that pass filter.
				if (!filter(child) || hit(child))
				{
					ReqursiveFilter(child, filter, hit, allowTypes);
				}
			}
		}
	}
}
