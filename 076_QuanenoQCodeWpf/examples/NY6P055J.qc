[Option]
ICBody = NY6P055J
Client = Quaneno
