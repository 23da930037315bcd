using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

namespace Pridavex.DataAccess.NHRepository
{
    /// <summary>
    /// The platform's repository base: each call opens its own session, and each write runs in its
    /// own transaction, so entities are handed back detached.
    /// </summary>
    public class NHRepositoryBase<T, TId> where T : class
    {
        /// <returns>The entity, or null when no row has this id.</returns>
        public T Get(TId id)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                return session.Get<T>(id);
            }
        }

        public void Save(T entity)
        {
            Write(session => session.Save(entity));
        }

        public void Update(T entity)
        {
            Write(session => session.Update(entity));
        }

        public void Delete(T entity)
        {
            Write(session => session.Delete(entity));
        }

        public List<T> FindAll()
        {
            return FindAll(null, new ICriterion[0]);
        }

        public List<T> FindAll(params ICriterion[] criteria)
        {
            return FindAll(null, criteria);
        }

        public List<T> FindAll(Order order, params ICriterion[] criteria)
        {
            return FindAll(0, 0, order, criteria);
        }

        /// <param name="first">Rows to skip.</param>
        /// <param name="max">Rows to return at most; 0 for all.</param>
        public List<T> FindAll(int first, int max, Order order, params ICriterion[] criteria)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                ICriteria query = session.CreateCriteria(typeof(T));
                foreach (ICriterion criterion in criteria ?? new ICriterion[0])
                {
                    query.Add(criterion);
                }
                if (order != null)
                {
                    query.AddOrder(order);
                }
                if (first > 0)
                {
                    query.SetFirstResult(first);
                }
                if (max > 0)
                {
                    query.SetMaxResults(max);
                }
                return new List<T>(query.List<T>());
            }
        }

        public NHibernate.Expression.DetachedCriteria CreateDetachedCriteria()
        {
            return new NHibernate.Expression.DetachedCriteria(typeof(T));
        }

        public long Count(DetachedCriteria criteria)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                return Convert.ToInt64(criteria.GetExecutableCriteria(session).SetProjection(Projections.RowCount()).UniqueResult());
            }
        }

        /// <summary>Runs the query as given; its columns must be the entity's mapped columns.</summary>
        public List<T> FindByNativeSQL(string sql)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                return new List<T>(session.CreateSQLQuery(sql).AddEntity(typeof(T)).List<T>());
            }
        }

        private static void Write(Action<ISession> work)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                work(session);
                transaction.Commit();
            }
        }
    }
}
