// Joins the pre-2.0 NHibernate.Expression names the web module uses to NHibernate 5's NHibernate.Criterion.
namespace NHibernate.Expression
{
    public interface ICriterion : NHibernate.Criterion.ICriterion { }
    public class EqExpression : NHibernate.Criterion.SimpleExpression, ICriterion { public EqExpression(string propertyName, object value) : base(propertyName, value, " = ") { } }
    public class LikeExpression : NHibernate.Criterion.LikeExpression, ICriterion { public LikeExpression(string propertyName, string value) : base(propertyName, value) { } }
    public class Disjunction : NHibernate.Criterion.Disjunction, ICriterion { }
    public class Order : NHibernate.Criterion.Order { public Order(string propertyName, bool ascending) : base(propertyName, ascending) { } }
    public class DetachedCriteria : NHibernate.Criterion.DetachedCriteria { public DetachedCriteria(System.Type entityType) : base(entityType) { } }
}
