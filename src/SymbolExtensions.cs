/*
 * Returns the MethodInfo of the method called in a lambda, so a method is named by writing a call;
 * the typed overloads cast to LambdaExpression and share one implementation.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

public static class SymbolExtensions
{
    public static MethodInfo GetMethodInfo(Expression<Action> expression) {
        return GetMethodInfo((LambdaExpression)expression);
    }

    public static MethodInfo GetMethodInfo<T>(Expression<Action<T>> expression) {
        return GetMethodInfo((LambdaExpression)expression);
    }

    public static MethodInfo GetMethodInfo<T, TResult>(Expression<Func<T, TResult>> expression) {
        return GetMethodInfo((LambdaExpression)expression);
    }


    public static MethodInfo GetMethodInfo(LambdaExpression expression) {
        // Only the outermost body node counts, so a call wrapped in a conversion, such as a
        // value-type result boxed to object, is rejected.
        MethodCallExpression outermostExpression = expression.Body as MethodCallExpression;

        if (outermostExpression == null) {
            throw new ArgumentException("Invalid Expression. Expression should consist of a Method call only.");
        }

        return outermostExpression.Method;
    }
}
